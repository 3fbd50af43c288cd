// Stands in for the Unity engine: Application, Screen, SystemInfo, Input (fed by the host) and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Application
    {
        internal static int s_LoadedLevel;
        internal static int s_PendingLevel = -1;

        public static string persistentDataPath { get { return Host.PersistentDataPath; } }

        public static bool runInBackground;

        public static int loadedLevel { get { return s_LoadedLevel; } }

        // The level is loaded at the end of the frame: the scene's objects go and the host builds the level again.
        public static void LoadLevel(int index) { s_PendingLevel = index; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }

        // No browser here: the address is only logged.
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static partial class Screen
    {
        static int s_Width = 960, s_Height = 640;

        internal static void Reset()
        {
            s_Width = 960;
            s_Height = 640;
        }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once, while Unity applies a new resolution when the current frame
            // ends.
            s_Width = width;
            s_Height = height;
        }
    }

    public static partial class SystemInfo
    {
        /// <summary>
        /// Fixed strings, the same on every run, unlike Unity, which reports the device's own
        /// values.
        /// </summary>
        public static string deviceModel { get { return "StandIn"; } }
        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
        public static string operatingSystem { get { return "StandIn OS"; } }
    }

    public enum KeyCode
    {
        Escape = 27,
        K = 107,
        Menu = 319,
    }

    public enum TouchPhase
    {
        Began = 0,
    }

    public partial struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public partial class Gyroscope
    {
        public bool enabled;
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly Gyroscope s_Gyro = new Gyroscope();

        public static bool multiTouchEnabled = true;

        /// <summary>
        /// Always zero, while Unity reads the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
        public static Vector3 mousePosition { get { return s_Touches.Count > 0 ? (Vector3)s_Touches[0].position : Vector3.zero; } }
        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && s_Touches.Count > 0; }

        internal static void Press(KeyCode key)
        {
            s_Down.Add(key);
            s_Held.Add(key);
        }

        // Keys pressed and touches made by the host last one frame.
        internal static void EndFrame()
        {
            s_Down.Clear();
            // Held keys are cleared with the rest, so GetKey is true only in a frame in which
            // Press was called for that key, while in Unity it stays true for as long as the key
            // is held down.
            s_Held.Clear();
            s_Touches.Clear();
        }
    }

    public static partial class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> s_Values;
        static string s_LoadedFrom;

        static string FilePath { get { return Path.Combine(Host.PersistentDataPath, FileName); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null || s_LoadedFrom != FilePath) Load();
                return s_Values;
            }
        }

        internal static void Forget() { s_Values = null; }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            s_LoadedFrom = FilePath;
            if (!File.Exists(s_LoadedFrom)) return;
            foreach (string line in File.ReadAllLines(s_LoadedFrom, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), v = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "i": s_Values[key] = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "f": s_Values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    default: s_Values[key] = v; break;
                }
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Host.PersistentDataPath);
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string v = pair.Value is float ? ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once, while Unity writes preferences to disk
            // only on Save or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }
}
