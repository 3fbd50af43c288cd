/*
 * Computes MD5 digests as lowercase hex strings from a byte array, an open stream or a file path;
 * the path overload opens the file and passes it to the stream overload.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace TELRELIN.Utils
{
    public class Digest
    {
        public static string Md5(byte[] bytes)
        {
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);
            var md5Text = "";
            for (int i = 0; i < hash.Length; i++)
            {
                // Convert.ToString in base 16 drops the leading zero, so 0x0a becomes "a" and is
                // padded to "0a", keeping two characters per byte.
                var dh = Convert.ToString(hash[i], 16);
                if (dh.Length < 2)
                    dh = "0" + dh;
                md5Text += dh;
            }
            return md5Text.PadLeft(32, '0');
        }

        public static string Md5(FileStream file)
        {
            var md5 = new MD5CryptoServiceProvider();
            // Hashes from the stream's current position to its end.
            var hash = md5.ComputeHash(file);
            var md5Text = "";
            for (int i = 0; i < hash.Length; i++)
            {
                var dh = Convert.ToString(hash[i], 16);
                if (dh.Length < 2)
                    dh = "0" + dh;
                md5Text += dh;
            }
            return md5Text;
        }

        public static string Md5(string path)
        {
            // Returns null for a missing file instead of throwing; FileShare.ReadWrite lets other
            // handles keep the file open for writing while it is hashed.
            if (System.IO.File.Exists(path))
            {
                using (var file = new System.IO.FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return Md5(file);
            }
            return null;
        }
    }
}
