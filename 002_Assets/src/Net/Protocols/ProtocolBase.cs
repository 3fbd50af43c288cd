/*
 * Gives every message type two conversions: to bytes with an optional leading 32-bit ID, and to a
 * comma-separated text where numbers are hex. Pack and Unpack pass true to DefaultPack and
 * DefaultUnpack, which create the packer or reader, handle the ID and call the PackMembers or
 * UnpackMembers overrides. ToString and Parse likewise lead to DefaultToString and DefaultParse.
 * The static helpers do the text work: each Parse helper cuts one comma-ended token from the front
 * of p, and arrays and nested messages are wrapped as "{...},".
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TELRELIN.Network
{
    /// <summary>
    /// 协议基类: 编号, 打包后的数据, 打包/解包及文字转换
    /// </summary>
    public class ProtocolBase
    {
        /// <summary>
        /// 协议编号
        /// </summary>
        public ProtocolID ID;

        /// <summary>
        /// 打包后的数据 (含编号)
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// 解包读到的位置
        /// </summary>
        public int UnpackedIndex;

        /// <summary>
        /// 数据打包, 编号在前
        /// </summary>
        public void Pack()
        {
            DefaultPack(true);
        }

        /// <summary>
        /// 数据解包, 编号在前
        /// </summary>
        public void Unpack(byte[] UnpackData)
        {
            DefaultUnpack(UnpackData, true);
        }

        public virtual void DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);

            PackMembers(ref packer);

            // Data holds only the latest result; each call builds a new packer and replaces the
            // old buffer.
            Data = packer.GetBuffer();
        }

        /// <summary>
        /// Does nothing here; the overrides call it first, so inherited fields come before their
        /// own.
        /// </summary>
        public virtual void PackMembers(ref BinaryPacker packer)
        {
        }

        public virtual void DefaultUnpack(byte[] UnpackData, bool unpackID)
        {
            BinaryUnpacker Unpacker = new BinaryUnpacker(UnpackData);
            if (unpackID)
                ID = (ProtocolID)Unpacker.GetU32();

            UnpackMembers(ref Unpacker);
            // UnpackedIndex is the reader's index after the last field, so it counts the ID bytes
            // only when unpackID was true.
            UnpackedIndex = Unpacker.Index;
        }

        public virtual void UnpackMembers(ref BinaryUnpacker Unpacker)
        {
        }

        public virtual string DefaultToString()
        {
            return string.Empty;
        }

        public virtual bool DefaultParse(ref string p)
        {
            // Consumes nothing and reports success, so a subclass parse can always call it first.
            return true;
        }

        public override string ToString()
        {
            return DefaultToString();
        }

        public bool Parse(string p)
        {
            // p is a copy of the argument, so the caller's string is not changed as DefaultParse
            // consumes tokens.
            return DefaultParse(ref p);
        }

        #region ToString helpers

        public static string ArrayToString(byte[] array)
        {
            return ArrayToString(array, v => v.ToString("x"));
        }

        public static string ArrayToString(int[] array)
        {
            return ArrayToString(array, v => v.ToString("x"));
        }

        public static string ArrayToString(uint[] array)
        {
            return ArrayToString(array, v => v.ToString("x"));
        }

        public static string ArrayToString(long[] array)
        {
            return ArrayToString(array, v => v.ToString("x"));
        }

        public static string ArrayToString(string[] array)
        {
            return ArrayToString(array, v => v);
        }

        public static string ArrayToString(ProtocolBase[] array)
        {
            // Each element is wrapped in braces, which together with the trailing comma gives the
            // "{...}," shape that ParseProtocol expects.
            return ArrayToString(array, v => "{" + v.ToString() + "}");
        }

        // {个数,元素,元素,...,}
        private static string ArrayToString<T>(T[] array, Func<T, string> itemToString)
        {
            // A null array prints as "{0,}", the same as an empty one, so ParseArray gives back an
            // empty array, not null.
            int count = array == null ? 0 : array.Length;
            // For example, int[] {1, 255} gives "{2,1,ff,}"; there is no comma after the closing
            // brace, so callers add it, and ParseEnd needs it.
            string str = "{" + count.ToString("x") + ",";
            for (int i = 0; i < count; ++i)
                str += itemToString(array[i]) + ",";
            return str + "}";
        }

        #endregion ToString helpers

        #region Parse helpers

        private static bool NextToken(ref string p, out string token)
        {
            token = null;
            if (p == null)
                return false;

            // Only the first comma counts; with no comma left the token is rejected and p is kept,
            // e.g. "a,b," gives "a" and leaves "b,".
            int index = p.IndexOf(',');
            if (index < 0)
                return false;

            token = p.Substring(0, index);
            p = p.Substring(index + 1);
            return true;
        }

        public static bool ParseByte(ref string p, ref byte value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            // Base 16 parsing: "ff" gives 255, and "100" overflows a byte and returns false.
            try { value = Convert.ToByte(token, 16); }
            catch (Exception) { return false; }
            return true;
        }

        public static bool ParseBool(ref string p, ref bool value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            // Anything other than "0" or an empty token counts as true, so "1" and "x" both give
            // true.
            value = token != "0" && token != string.Empty;
            return true;
        }

        public static bool ParseInt(ref string p, ref int value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            // Hex up to eight digits is read as two's complement, so "ffffffff" gives -1, matching
            // int.ToString("x").
            try { value = Convert.ToInt32(token, 16); }
            catch (Exception) { return false; }
            return true;
        }

        public static bool ParseUInt(ref string p, ref uint value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            try { value = Convert.ToUInt32(token, 16); }
            catch (Exception) { return false; }
            return true;
        }

        public static bool ParseLong(ref string p, ref long value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            try { value = Convert.ToInt64(token, 16); }
            catch (Exception) { return false; }
            return true;
        }

        public static bool ParseULong(ref string p, ref ulong value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            try { value = Convert.ToUInt64(token, 16); }
            catch (Exception) { return false; }
            return true;
        }

        public static bool ParseFloat(ref string p, ref float value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            // Unlike the integer parsers, this reads decimal text in the invariant culture, so
            // "1.5" works but hex does not.
            return float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static bool ParseString(ref string p, ref string value)
        {
            string token;
            if (!NextToken(ref p, out token))
                return false;
            value = token;
            return true;
        }

        /// <summary>
        /// 解析 {成员...}, 形式的协议成员
        /// </summary>
        public static bool ParseProtocol<T>(ref string p, out T value) where T : ProtocolBase, new()
        {
            // On failure value is null when p lacks the opening brace, or a partly filled object
            // otherwise.
            value = null;
            if (string.IsNullOrEmpty(p) || p[0] != '{')
                return false;
            p = p.Substring(1);

            value = new T();
            // The nested DefaultParse reads the fields, then ParseEnd checks for and removes the
            // closing "},".
            if (!value.DefaultParse(ref p))
                return false;

            return ParseEnd(ref p);
        }

        public static bool ParseArray(ref string p, out byte[] array)
        {
            return ParseArray(ref p, out array, (ref string s, ref byte v) => ParseByte(ref s, ref v));
        }

        public static bool ParseArray(ref string p, out int[] array)
        {
            return ParseArray(ref p, out array, (ref string s, ref int v) => ParseInt(ref s, ref v));
        }

        public static bool ParseArray(ref string p, out uint[] array)
        {
            return ParseArray(ref p, out array, (ref string s, ref uint v) => ParseUInt(ref s, ref v));
        }

        public static bool ParseArray(ref string p, out long[] array)
        {
            return ParseArray(ref p, out array, (ref string s, ref long v) => ParseLong(ref s, ref v));
        }

        public static bool ParseArray(ref string p, out string[] array)
        {
            return ParseArray(ref p, out array, (ref string s, ref string v) => ParseString(ref s, ref v));
        }

        public static bool ParseArray<T>(ref string p, out T[] array) where T : ProtocolBase, new()
        {
            return ParseArray(ref p, out array, (ref string s, ref T v) => ParseProtocol<T>(ref s, out v));
        }

        private delegate bool ParseItem<T>(ref string p, ref T value);

        // {个数,元素,元素,...,},
        private static bool ParseArray<T>(ref string p, out T[] array, ParseItem<T> parseItem)
        {
            array = null;
            if (string.IsNullOrEmpty(p) || p[0] != '{')
                return false;
            p = p.Substring(1);

            int count = 0;
            // A negative count, such as one read from "80000000", is refused before the array is
            // allocated.
            if (!ParseInt(ref p, ref count) || count < 0)
                return false;

            array = new T[count];
            for (int i = 0; i < count; ++i)
            {
                // Items are parsed into the array slots in place; an early failure leaves the
                // remaining slots at their default.
                if (!parseItem(ref p, ref array[i]))
                    return false;
            }

            return ParseEnd(ref p);
        }

        private static bool ParseEnd(ref string p)
        {
            // Requires the closing brace plus a comma, so a "}" alone at the end of the text
            // fails.
            if (!p.StartsWith("},"))
                return false;
            p = p.Substring(2);
            return true;
        }

        #endregion Parse helpers
    }
}
