// Stands in for the game servers (account server and map server): TCP, NetworkTask's framing, every reply from a scenario file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELRELIN.Network;

/*
 * Framing (NetworkTask's): each protocol is [int32 length, little-endian][ProtocolBase.Pack() bytes, ID first].
 * A request is decoded with the game's own protocol class (found by its ProtocolID name) and answered from
 * the scenario, a JSON file:
 *
 *   {
 *     "onConnect": [ {"protocol": "M2C_X", "fields": {...}}, ... ],
 *     "replies": {
 *       "C2A_Login": [ {"protocol": "A2C_EntryWorld", "fields": {...}}, ... ],
 *       "C2M_Y":     [ [ ...first time... ], [ ...second time... ] ]
 *     }
 *   }
 *
 * "onConnect" is pushed on every connection. A list of protocols is sent every time; a list of lists is taken
 * in turn (for "onConnect": one list per connection), the last list repeating. "fields" sets the public fields
 * of the game's protocol class by name: numbers, strings, enums (name or number), nested records as objects,
 * arrays as arrays; what is not given keeps the class's default. {"protocol": -726916257} (a number) sends that
 * protocol number with an empty body, for what the game handles by number alone. An item {"close": true} closes the connection
 * after the items before it. The account server and the map server are the same port when the scenario
 * covers both. One thread serves every connection; each request and reply is logged on one line.
 */
public class GameServer
{
    class Connection
    {
        public Socket socket;
        public int number;
        public List<byte> received = new List<byte>();
    }

    static Dictionary<string, Type> s_Protocols;

    readonly TcpListener m_Listener;
    readonly JObject m_Scenario;
    readonly object m_Lock = new object();
    readonly List<Connection> m_Connections = new List<Connection>();
    readonly Dictionary<string, int> m_Turns = new Dictionary<string, int>();
    readonly Thread m_Thread;
    volatile bool m_Running = true;
    int m_ConnectionCount;

    public int Port { get; private set; }

    GameServer(string host, int port, JObject scenario)
    {
        m_Scenario = scenario;
        m_Listener = new TcpListener(IPAddress.Parse(host), port);
        m_Listener.Start();
        Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
        m_Thread = new Thread(Run);
        m_Thread.IsBackground = true;
        m_Thread.Name = "GameServer";
        m_Thread.Start();
    }

    // port 0 takes a free port (see Port); no scenario file: every request is logged and left unanswered
    public static GameServer Start(string host, int port, string scenarioPath)
    {
        JObject scenario = string.IsNullOrEmpty(scenarioPath) ? new JObject() : JObject.Parse(File.ReadAllText(scenarioPath));
        GameServer server = new GameServer(host, port, scenario);
        Log("game server on " + host + ":" + server.Port + (string.IsNullOrEmpty(scenarioPath) ? "" : ", scenario " + scenarioPath));
        return server;
    }

    public void Stop()
    {
        m_Running = false;
        m_Thread.Join();
        lock (m_Lock)
        {
            foreach (Connection c in m_Connections)
                c.socket.Close();
            m_Connections.Clear();
            m_Listener.Stop();
        }
    }

    // Returns once no connection waits to be accepted and no request waits to be answered (or after the timeout).
    public bool WaitIdle(int timeoutMs = 2000)
    {
        DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < end)
        {
            lock (m_Lock)
            {
                if (!m_Listener.Pending() && m_Connections.TrueForAll(c => Available(c.socket) == 0))
                    return true;
            }
            Thread.Sleep(1);
        }
        return false;
    }

    static int Available(Socket socket)
    {
        try { return socket.Available; }
        catch (Exception) { return 0; }
    }

    void Run()
    {
        while (m_Running)
        {
            lock (m_Lock)
            {
                try
                {
                    while (m_Listener.Pending())
                        Accept();
                    foreach (Connection c in m_Connections.ToArray())
                        Serve(c);
                }
                catch (Exception e)
                {
                    Log("error: " + e.Message);
                }
            }
            Thread.Sleep(1);
        }
    }

    void Accept()
    {
        Connection c = new Connection();
        c.socket = m_Listener.AcceptSocket();
        c.socket.NoDelay = true;    // every reply leaves at once: a second reply to one request is not held back
        c.number = ++m_ConnectionCount;
        m_Connections.Add(c);
        Log("#" + c.number + " connected");
        Send(c, Turn(m_Scenario["onConnect"], "onConnect"));
    }

    void Serve(Connection c)
    {
        bool closed;
        try
        {
            byte[] buffer = new byte[8192];
            while (c.socket.Available > 0)
            {
                int count = c.socket.Receive(buffer, Math.Min(buffer.Length, c.socket.Available), SocketFlags.None);
                for (int i = 0; i < count; i++)
                    c.received.Add(buffer[i]);
            }
            closed = c.socket.Poll(0, SelectMode.SelectRead) && c.socket.Available == 0;
        }
        catch (Exception)
        {
            closed = true;
        }

        while (c.received.Count >= 4 && m_Connections.Contains(c))
        {
            int length = BitConverter.ToInt32(LittleEndian(c.received.GetRange(0, 4).ToArray()), 0);
            if (c.received.Count < 4 + length)
                break;
            byte[] data = c.received.GetRange(4, length).ToArray();
            c.received.RemoveRange(0, 4 + length);
            Answer(c, data);
        }

        if (closed && m_Connections.Contains(c))
            Close(c, "closed by the client");
    }

    void Close(Connection c, string why)
    {
        c.socket.Close();
        m_Connections.Remove(c);
        Log("#" + c.number + " " + why);
    }

    void Answer(Connection c, byte[] data)
    {
        int id = BitConverter.ToInt32(LittleEndian(new[] { data[0], data[1], data[2], data[3] }), 0);
        string name = Enum.GetName(typeof(ProtocolID), id);
        Type type;
        if (name == null || !Protocols().TryGetValue(name, out type))
        {
            Log("#" + c.number + " <- unknown protocol " + id + " (" + data.Length + " bytes)");
            return;
        }

        ProtocolBase request = (ProtocolBase)Activator.CreateInstance(type);
        string text;
        try
        {
            request.Unpack(data);
            text = Dump(request).ToString(Formatting.None);
        }
        catch (Exception e)
        {
            text = "(cannot unpack: " + e.Message + ")";
        }

        JObject replies = m_Scenario["replies"] as JObject;
        JToken entry = replies == null ? null : replies[name];
        Log("#" + c.number + " <- " + name + " " + text + (entry == null ? " (no reply in the scenario)" : ""));
        Send(c, Turn(entry, name));
    }

    // a list of items is sent every time; a list of lists is taken in turn, the last repeating
    JArray Turn(JToken entry, string key)
    {
        if (entry == null)
            return new JArray();
        JArray list = (JArray)entry;
        if (list.Count == 0 || !(list[0] is JArray))
            return list;

        int turn;
        m_Turns.TryGetValue(key, out turn);
        m_Turns[key] = turn + 1;
        return (JArray)list[Math.Min(turn, list.Count - 1)];
    }

    void Send(Connection c, JArray items)
    {
        foreach (JToken token in items)
        {
            if (!m_Connections.Contains(c))
                return;
            JObject item = token as JObject;
            if (item == null)
            {
                Log("#" + c.number + " scenario error: not an object: " + token.ToString(Formatting.None));
                continue;
            }
            if ((bool?)item["close"] == true)
            {
                Close(c, "closed by the scenario");
                return;
            }

            string name = (string)item["protocol"];
            Type type;
            ProtocolBase reply;
            if (item["protocol"] != null && item["protocol"].Type == JTokenType.Integer)
            {
                // a protocol the game handles by its number alone: that number and an empty body
                reply = new ProtocolBase();
                reply.ID = (ProtocolID)(int)item["protocol"];
            }
            else if (name == null || !Protocols().TryGetValue(name, out type))
            {
                Log("#" + c.number + " scenario error: no protocol class " + name);
                continue;
            }
            else
                reply = (ProtocolBase)Activator.CreateInstance(type);
            try
            {
                JObject fields = item["fields"] as JObject;
                if (fields != null)
                    Apply(reply, fields);
                reply.Pack();
            }
            catch (Exception e)
            {
                Log("#" + c.number + " scenario error in " + name + ": " + e.Message);
                continue;
            }

            byte[] frame = new byte[4 + reply.Data.Length];
            Array.Copy(LittleEndian(BitConverter.GetBytes(reply.Data.Length)), frame, 4);
            Array.Copy(reply.Data, 0, frame, 4, reply.Data.Length);
            try
            {
                c.socket.Send(frame);
            }
            catch (Exception)
            {
                Close(c, "lost");
                return;
            }
            Log("#" + c.number + " -> " + name + " " + Dump(reply).ToString(Formatting.None));
        }
    }

    #region Protocol classes by name, fields by reflection

    // the game's protocol classes by name; where a name stands in several namespaces, the game server's one
    static Dictionary<string, Type> Protocols()
    {
        if (s_Protocols != null)
            return s_Protocols;
        var map = new Dictionary<string, Type>();
        foreach (Type t in typeof(ProtocolBase).Assembly.GetTypes())
        {
            if (t.IsAbstract || !typeof(ProtocolBase).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null)
                continue;
            if (!map.ContainsKey(t.Name) || t.Namespace == "TELRELIN.Network.Protocols.GameClient.GameServer")
                map[t.Name] = t;
        }
        return s_Protocols = map;
    }

    static void Apply(object target, JObject fields)
    {
        Type type = target.GetType();
        foreach (JProperty p in fields.Properties())
        {
            FieldInfo field = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                field.SetValue(target, Convert(p.Value, field.FieldType, field.GetValue(target)));
                continue;
            }
            PropertyInfo property = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(target, Convert(p.Value, property.PropertyType, property.CanRead ? property.GetValue(target) : null));
                continue;
            }
            throw new InvalidDataException(type.Name + " has no field " + p.Name);
        }
    }

    static object Convert(JToken token, Type type, object existing)
    {
        if (token.Type == JTokenType.Null)
            return null;
        if (type.IsArray && token is JArray)
        {
            Type element = type.GetElementType();
            JArray list = (JArray)token;
            Array array = Array.CreateInstance(element, list.Count);
            for (int i = 0; i < list.Count; i++)
                array.SetValue(Convert(list[i], element, null), i);
            return array;
        }
        if (token is JObject && type.IsClass && type != typeof(string))
        {
            object value = existing ?? Activator.CreateInstance(type);
            Apply(value, (JObject)token);
            return value;
        }
        return token.ToObject(type);
    }

    // the public fields of a protocol (not ProtocolBase's own ID/Data), for the log
    static JToken Dump(object value)
    {
        if (value == null)
            return JValue.CreateNull();
        Type type = value.GetType();
        if (value is Array)
        {
            var list = new JArray();
            foreach (object o in (Array)value)
                list.Add(Dump(o));
            return list;
        }
        if (type.IsEnum)
            return new JValue(value.ToString());
        if (type.IsPrimitive || value is string || value is decimal)
            return new JValue(value);
        var obj = new JObject();
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.DeclaringType == typeof(ProtocolBase))
                continue;
            obj[f.Name] = Dump(f.GetValue(value));
        }
        return obj;
    }

    #endregion

    static byte[] LittleEndian(byte[] bytes)
    {
        if (!BitConverter.IsLittleEndian)
            Array.Reverse(bytes);
        return bytes;
    }

    static void Log(string line)
    {
        Console.WriteLine("[game] " + line);
    }
}
