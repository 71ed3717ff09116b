// Stand-in for UnityEngine's Application, Screen, Cursor, PlayerPrefs, Input, KeyCode, Time and Debug (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder named by GAME_DATA_DIR, else save/ under the working folder (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.CurrentDirectory, "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Quit only sets EngineLoop.QuitRequested here; in a Unity player build it closes the
        /// application.
        /// </summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
        /// <summary>
        /// OpenURL only logs the address in this stub, while Unity opens it with the system's
        /// handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        const string FullScreenKey = "Screenmanager Is Fullscreen mode";
        /// <summary>Kept across runs in the PlayerPrefs file, as Unity keeps it; full screen until set.</summary>
        public static bool fullScreen
        {
            get => !PlayerPrefs.HasKey(FullScreenKey) || PlayerPrefs.GetInt(FullScreenKey) == 1;
            set => PlayerPrefs.SetInt(FullScreenKey, value ? 1 : 0);
        }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// SetCursor ignores all its arguments here, while Unity replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    /// <summary>
    /// Kept in persistentDataPath/playerprefs.txt, a line a key: key \t type (i, f, s) \t value
    /// (tabs, newlines and backslashes escaped). Read lazily; read again when persistentDataPath
    /// changes; written on every Set.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        internal static void Invalidate() => values = null;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[0]), v = Unescape(p[2]);
                        var inv = CultureInfo.InvariantCulture;
                        if (p[1] == "i" && int.TryParse(v, NumberStyles.Integer, inv, out int i)) values[key] = i;
                        else if (p[1] == "f" && float.TryParse(v, NumberStyles.Float, inv, out float f)) values[key] = f;
                        else if (p[1] == "s") values[key] = v;
                    }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // This stub rewrites its whole text file on every Set. Unity keeps PlayerPrefs in a
            // platform store and writes it on Save or when the application quits.
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => Values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }

    /// <summary>Values as Unity numbers them; only the keys the game reads, and Return.</summary>
    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32, R = 114, LeftControl = 306,
    }

    /// <summary>
    /// Keys pressed with EngineLoop.PressKey read as down for exactly the next frame; a console
    /// click makes mouse button 0 read as both pressed and released during its frame.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool clickPending, clickNow;

        internal static void Press(KeyCode k) => pending.Add(k);
        internal static void Click() => clickPending = true;
        internal static void BeginFrame()
        {
            down = pending; pending = new HashSet<KeyCode>();
            clickNow = clickPending; clickPending = false;
        }
        internal static void EndFrame() { down.Clear(); clickNow = false; }
        internal static void Clear() { pending.Clear(); down.Clear(); clickPending = clickNow = false; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0 || clickNow;
        public static bool GetMouseButtonDown(int button) => button == 0 && clickNow;
        public static bool GetMouseButtonUp(int button) => button == 0 && clickNow;
    }

    /// <summary>Game time from the fixed-step frame loop; nothing reads the wall clock.</summary>
    public static class Time
    {
        public static float deltaTime => EngineLoop.FrameTime;
        /// <summary>Advances with the frames too (no wall clock here).</summary>
        public static float realtimeSinceStartup => (float)EngineLoop.now;
        public static float timeSinceLevelLoad => (float)(EngineLoop.now - EngineLoop.levelLoadTime);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Log?.Invoke(Str(message));
        /// <summary>
        /// The context argument is ignored here; Unity uses it to highlight the object in the
        /// editor console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineLoop.Log?.Invoke("[Warning] " + Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => EngineLoop.Log?.Invoke("[Error] " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        static string Str(object m) => m == null ? "Null" : m.ToString();
    }
}
