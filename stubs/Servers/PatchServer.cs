// Stands in for the game's patch server: connection.xml, agreement.txt, buypointlaws.txt, the version pack and the settings pack over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

/*
 * Serves from root (002_Assets/Data):
 *   .../connection.xml, .../getconnection.php, .../getuoconnection.php   root/connection.xml
 *   .../agreement.txt                                                    root/agreement.txt
 *   .../buypointlaws.txt                                                 root/buypointlaws.txt
 *   .../ests.<COUNTRY_VERSION>.<pack>.unity3d?v=N                        a pack (WWWResLoader.GetPackName)
 * Packs are zips made at start (an asset bundle of the engine stand-in):
 *   setting, setting_tw, setting_ch, setting_jp   every root/xml/*.xml at the top ("hero.xml" -> TextAsset "hero")
 *   version, version_tw, version_ch, version_jp   root/version/version.xml as "<pack>/version.xml"
 *   every other asset of version.xml (not_patch="0", e.g. ResDATA/BGM/05_lvup_take01, pack ResDATA.BGM.05_lvup_take01)
 *                                                 one blank placeholder named after the asset's last part
 * Only the last part of the path counts, so any folder the client's patch address names is served.
 */
public class PatchServer
{
    // WWWResLoader.Start: m_SettingFolder and m_VersionFolder, by country
    static readonly string[] SettingPacks = { "setting", "setting_tw", "setting_ch", "setting_jp" };
    static readonly string[] VersionPacks = { "version", "version_tw", "version_ch", "version_jp" };
    static readonly Regex PackName = new Regex(@"^ests\.[^.]+\.(.+)\.unity3d$");
    static readonly DateTimeOffset PackTime = new DateTimeOffset(2015, 1, 1, 0, 0, 0, TimeSpan.Zero);

    // root's files served by name (connection.xml under its other names too)
    static readonly string[] Files = { "connection.xml", "agreement.txt", "buypointlaws.txt" };

    HttpListener m_Listener;
    Thread m_Thread;
    readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();
    readonly Dictionary<string, byte[]> m_Packs = new Dictionary<string, byte[]>();

    public static PatchServer Start(string host, int port, string root)
    {
        PatchServer server = new PatchServer();
        foreach (string name in Files)
        {
            server.m_Files[name] = File.ReadAllBytes(Path.Combine(root, name));
        }
        server.m_Files["getconnection.php"] = server.m_Files["getuoconnection.php"] = server.m_Files["connection.xml"];

        string[] tables = Directory.GetFiles(Path.Combine(root, "xml"), "*.xml");
        Array.Sort(tables, StringComparer.Ordinal);
        byte[] settings = Pack(tables, string.Empty, File.ReadAllBytes);
        foreach (string name in SettingPacks)
        {
            server.m_Packs[name] = settings;
        }
        string[] version = { Path.Combine(root, "version", "version.xml") };
        foreach (string name in VersionPacks)
        {
            server.m_Packs[name] = Pack(version, name + "/", File.ReadAllBytes);
        }
        foreach (XElement row in XDocument.Load(version[0]).Root.Elements("row"))
        {
            string asset = (string)row.Attribute("asset");
            if ((string)row.Attribute("not_patch") != "1")
            {
                // art and sound are not shipped: one empty file, which the engine stand-in loads as a blank asset
                server.m_Packs[asset.Replace('/', '.')] = Pack(new[] { asset }, string.Empty, file => new byte[0]);
            }
        }

        server.m_Listener = new HttpListener();
        server.m_Listener.Prefixes.Add("http://" + host + ":" + port + "/");
        server.m_Listener.Start();
        server.m_Thread = new Thread(server.Serve);
        server.m_Thread.IsBackground = true;
        server.m_Thread.Name = "PatchServer";
        server.m_Thread.Start();
        return server;
    }

    public void Stop()
    {
        if (m_Listener == null)
        {
            return;
        }
        m_Listener.Stop();
        m_Listener.Close();
        m_Thread.Join();
        m_Listener = null;
    }

    // each file as folder + its name, its bytes from read
    static byte[] Pack(string[] files, string folder, Func<string, byte[]> read)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            foreach (string file in files)
            {
                ZipArchiveEntry entry = zip.CreateEntry(folder + Path.GetFileName(file), CompressionLevel.Optimal);
                entry.LastWriteTime = PackTime;
                using (Stream s = entry.Open())
                {
                    byte[] data = read(file);
                    s.Write(data, 0, data.Length);
                }
            }
        }
        return ms.ToArray();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = m_Listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }

            try
            {
                Answer(context);
            }
            catch (HttpListenerException)
            {
                // the client went away
            }
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        string name = path.Substring(path.LastIndexOf('/') + 1);

        byte[] body;
        string type = "application/octet-stream";
        if (m_Files.TryGetValue(name, out body))
        {
            type = name.EndsWith(".txt", StringComparison.Ordinal) ? "text/plain; charset=utf-8" : "text/xml; charset=utf-8";
        }
        else
        {
            Match m = PackName.Match(name);
            if (m.Success)
            {
                m_Packs.TryGetValue(m.Groups[1].Value, out body);
            }
        }

        if (context.Request.HttpMethod != "GET" || body == null)
        {
            response.StatusCode = body == null ? 404 : 405;
            response.Close();
            return;
        }
        response.StatusCode = 200;
        response.ContentType = type;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }
}
