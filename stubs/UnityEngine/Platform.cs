// Stand-in for Unity's engine (UnityEngine): Time (a clock that moves a fixed step per frame),
// Debug (to stdout), Application, Screen and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Step = 1f / 30f;
        internal static float s_LevelLoadTime;
        static float s_TimeScale = 1f;

        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Mathf.Max(0f, value); }
        /// <summary>
        /// Always the fixed step times timeScale, so 1/30 s at scale 1. Unity's deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => s_Step * s_TimeScale;
        public static float unscaledDeltaTime => s_Step;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Counts frames times the fixed step rather than wall-clock time, as Unity's does, so it
        /// stands still between Advance calls.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - s_LevelLoadTime;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += s_Step;
            frameCount++;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(LogType logType, object message)
        {
            if (!logEnabled || logType > filterLogType && logType != LogType.Exception) return;
            string prefix = logType == LogType.Log ? "" : logType + ": ";
            Console.Out.WriteLine(prefix + message);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        internal static bool s_Quit;

        public static string dataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static string version { get; internal set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { s_Quit = true; }
        /// <summary>Opens nothing: there is no browser or store here; the address is logged.</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// A fixed value here. Unity reports the device's own DPI, or 0 when it cannot read it.
        /// </summary>
        public static float dpi => 160f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once here. In Unity the switch happens only when the current frame
            // has finished.
            Screen.width = width; Screen.height = height;
        }
    }

    /// <summary>Kept in the file PlayerPrefs.json under the Player's data folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s_Store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                if (s_Store == null)
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return s_Store;
            }
        }
        internal static void Reload() { s_Store = null; }

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
        public static void DeleteKey(string key) { Remove(key); Save(); }
        static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}
