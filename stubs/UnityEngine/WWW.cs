// Stands in for the Unity engine: WWW (a real HTTP GET to loopback hosts only), AssetBundle (a zip of files) and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> s_Pending = new List<WWW>();

        readonly string m_Url;
        Task<HttpResponseMessage> m_Request;
        string m_Error;
        byte[] m_Bytes;
        bool m_Done;
        AssetBundle m_Bundle;
        Texture2D m_Texture;
        // LoadFromCacheOrDownload: where a finished download is kept
        string m_CacheFile;

        public WWW(string url)
        {
            m_Url = url;
            Uri uri;
            // Only http and https URLs on a loopback host are fetched, and anything else reports
            // an error once completed. Unity also loads file URLs and reaches remote hosts.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                m_Error = "Unsupported URL";
            else if (!uri.IsLoopback)
                m_Error = "Cannot resolve destination host"; // nothing is sent off this machine
            else
                m_Request = s_Http.GetAsync(uri);
            s_Pending.Add(this);
        }

        WWW(string url, byte[] cached)
        {
            m_Url = url;
            m_Bytes = cached;
            s_Pending.Add(this);
        }

        public string url { get { return m_Url; } }

        // Done on the frame after the request was made (the frame waits for the answer, so runs repeat exactly).
        public bool isDone { get { return m_Done; } }

        /// <summary>
        /// This jumps straight from 0 to 1, unlike Unity, which reports partial progress while
        /// downloading.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }

        public string error { get { return m_Done ? m_Error : null; } }

        public byte[] bytes { get { return m_Done && m_Error == null ? m_Bytes : new byte[0]; } }

        public string text { get { return m_Done && m_Error == null ? Assets.Text(m_Bytes) : ""; } }

        public Texture2D texture
        {
            get
            {
                // The texture is a blank Texture2D named after the last part of the URL, and the
                // downloaded bytes are never decoded into it as Unity would.
                if (m_Texture == null) m_Texture = new Texture2D { name = Path.GetFileName(m_Url) };
                return m_Texture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done && m_Error == null)
                {
                    m_Bundle = AssetBundle.FromZip(m_Bytes);
                    if (m_Bundle == null) Debug.LogError("The AssetBundle '" + m_Url + "' can't be loaded because it was not built with the right version or build target.");
                }
                return m_Bundle;
            }
        }

        public void Dispose()
        {
            s_Pending.Remove(this);
            m_Request = null;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>
        /// crc is ignored here, whereas Unity checks a nonzero CRC against the bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string file = Caching.FileFor(url, version);
            if (File.Exists(file)) return new WWW(url, File.ReadAllBytes(file));
            WWW w = new WWW(url);
            w.m_CacheFile = file;
            return w;
        }

        void Complete()
        {
            if (m_Request != null)
            {
                try
                {
                    HttpResponseMessage r = m_Request.GetAwaiter().GetResult();
                    m_Bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                m_Request = null;
            }
            if (m_Error == null && m_CacheFile != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_CacheFile));
                File.WriteAllBytes(m_CacheFile, m_Bytes);
            }
            m_Done = true;
        }

        internal static void CompletePending()
        {
            WWW[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (WWW w in pending) w.Complete();
        }

        internal static void ResetPending() { s_Pending.Clear(); }
    }

    public static partial class Caching
    {
        internal static string FileFor(string url, int version)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(url));
            return Path.Combine(Host.PersistentDataPath, "Caching", Convert.ToHexString(hash) + "_" + version);
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }
    }

    // A stand-in asset bundle: a zip of files; text files load as TextAssets, anything else as a blank asset named after it.
    public partial class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> m_Order = new List<string>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        AssetBundle() { }

        internal static AssetBundle FromZip(byte[] data)
        {
            try
            {
                AssetBundle b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        var ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        string name = e.FullName.Replace('\\', '/');
                        b.m_Files[name] = ms.ToArray();
                        b.m_Order.Add(name);
                    }
                }
                return b;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        string Entry(string name)
        {
            name = name.Replace('\\', '/');
            if (m_Files.ContainsKey(name)) return name;
            foreach (string n in m_Order)
            {
                string file = Path.GetFileName(n);
                if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.ChangeExtension(n, null), name, StringComparison.OrdinalIgnoreCase))
                    return n;
            }
            return null;
        }

        // Each asset is made once and handed out again, as a bundle does.
        Object Asset(string entry, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(entry);
            bool text = Array.IndexOf(Assets.TextExtensions, Path.GetExtension(entry).ToLowerInvariant()) >= 0 && (type == typeof(TextAsset) || type == typeof(Object));
            if (!text && type == typeof(TextAsset)) return null;
            string key = (text ? "TextAsset" : type.FullName) + ":" + entry;
            Object asset;
            if (!m_Loaded.TryGetValue(key, out asset))
            {
                asset = text ? new TextAsset(m_Files[entry]) { name = name } : Assets.Placeholder(name, type);
                m_Loaded[key] = asset;
            }
            return asset;
        }

        public Object Load(string name, Type type)
        {
            if (m_Destroyed) return null;
            string entry = Entry(name);
            return entry == null ? null : Asset(entry, type);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            // The request is built with the asset already loaded, whereas Unity's LoadAsync
            // completes over later frames.
            return new AssetBundleRequest(Load(name, type));
        }

        public Object[] LoadAll()
        {
            var list = new List<Object>();
            foreach (string n in m_Order) list.Add(Asset(n, typeof(Object)));
            return list.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values) Object.DestroyImmediate(o);
            m_Loaded.Clear();
            m_Destroyed = true;
        }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal AssetBundleRequest(Object asset) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
    }
}
