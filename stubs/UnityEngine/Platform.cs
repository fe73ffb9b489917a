// A stand-in for the Unity engine's Time, Debug, Application, PlayerPrefs, Screen, GUI, WWW and the Android
// device calls the game makes. The phone is simulated: fixed time steps, prefs kept in a file, printed URLs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds a frame lasts in simulated time (one fixed step a frame).</summary>
        public static float Step = 0.02f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get { return Step; } set { Step = value; } }
        public static float timeScale = 1f;
        internal static void Advance() { deltaTime = Step; time += Step; }
        internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Player.Print(message?.ToString()); }
        public static void LogWarning(object message) { Player.Print("Warning: " + message); }
        public static void LogError(object message) { Player.Print("Error: " + message); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(string name) { Player.RequestLoad(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Player.RequestLoadAsync(name); }
        public static void OpenURL(string url) { Player.Print("[url] " + url); }
        public static void Quit() { Player.Quit(); }
    }

    /// <summary>Prefs kept in a plain key=value file between runs (path from UNITY_PREFS, else beside the build).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string FilePath = Environment.GetEnvironmentVariable("UNITY_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                }
            return values;
        }
        static void Save() { File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value)); }

        public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return Values().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
        public static void SetInt(string key, int value) { Values()[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetFloat(string key, float value) { Values()[key] = value.ToString("R", CultureInfo.InvariantCulture); Save(); }
        public static void DeleteKey(string key) { Values().Remove(key); Save(); }
        /// <summary>Clears every pref (tests start from no saved state).</summary>
        public static void DeleteAll() { values = new Dictionary<string, string>(); Save(); }
        /// <summary>Forgets what is held in memory, so the next read comes from the file, as after a restart.</summary>
        public static void Reload() { values = null; }
    }

    /// <summary>The device's screen in pixels: UNITY_SCREEN=WxH (e.g. 1280x1024), else 1400 x 1050.</summary>
    public static class Screen
    {
        static readonly string[] size = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1400x1050").Split('x');
        public static int width = int.Parse(size[0], CultureInfo.InvariantCulture);
        public static int height = int.Parse(size[1], CultureInfo.InvariantCulture);
    }

    public static class GUI
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        public static Color color = Color.white;
        /// <summary>Labels drawn in the last frame, for the host.</summary>
        public static readonly List<string> Labels = new List<string>();
        static readonly List<string> drawing = new List<string>();

        /// <summary>The host presses a button by its label; it reads true if the next frame draws it, else it is dropped.</summary>
        public static void Press(string label) { pressed.Add(label); }
        public static bool Button(Rect position, string text)
        {
            drawing.Add(text);
            return pressed.Remove(text);
        }
        internal static void EndFrame() { Labels.Clear(); Labels.AddRange(drawing); drawing.Clear(); pressed.Clear(); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }

    /// <summary>The device's java.util.Locale: the language comes from this machine's culture.</summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public T CallStatic<T>(string method, params object[] args)
        {
            if (className == "java/util/Locale" && method == "getDefault") return (T)(object)new AndroidJavaObject("java/util/Locale#default");
            throw new NotSupportedException(className + "." + method);
        }
        public T Call<T>(string method, params object[] args)
        {
            if (method == "getISO3Language") return (T)(object)CultureInfo.CurrentCulture.ThreeLetterISOLanguageName;
            throw new NotSupportedException(className + "." + method);
        }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}
