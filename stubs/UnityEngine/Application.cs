// Stand-in for the Unity 4 engine API (UnityEngine): Application, Time, PlayerPrefs, Screen, Input, Debug, CrashReport, Resources, AndroidJava*, enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
    }

    public enum KeyCode { Escape = 27 }

    public static class Application
    {
        /// <summary>
        /// The platform is fixed to Android and the system language (next line) to English in this
        /// stub, unlike Unity, which reports the device the game runs on and its language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName => EngineCore.loadedLevelName;

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => EngineCore.DataSubfolder("files");
        public static string temporaryCachePath => EngineCore.DataSubfolder("cache");

        // The scene switch happens at the end of the frame (EngineHost.Step).
        public static void LoadLevel(string name) => EngineCore.pendingLevel = name;

        /// <summary>
        /// This stub only prints "app&gt; open URL" on the console, unlike Unity, which hands the
        /// URL to the device to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("app> open " + url);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly 1/60 s in this stub, so deltaTime depends only on
        /// timeScale, unlike Unity, where the frame time is measured and varies from frame to
        /// frame.
        /// </summary>
        internal const float FrameSeconds = 1f / 60f;
        internal static int frames;
        internal static double elapsed;

        public static float deltaTime => FrameSeconds * timeScale;
        public static float unscaledDeltaTime => FrameSeconds;
        public static float time => (float)elapsed;
        public static int frameCount => frames;
        public static float timeScale { get; set; } = 1f;
    }

    // Stored in PlayerPrefs.json in the data folder, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> store;

        static string FilePath => Path.Combine(EngineCore.DataFolder, "PlayerPrefs.json");

        internal static void Invalidate() => store = null;

        static Dictionary<string, string[]> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, string[]>();
                try
                {
                    if (File.Exists(FilePath))
                        store = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? store;
                }
                catch (Exception e) { EngineCore.LogWarning("PlayerPrefs: unreadable file, starting empty: " + e.Message); }
                return store;
            }
        }

        static string Get(string key, string type) =>
            key != null && Store.TryGetValue(key, out var v) && v.Length == 2 && v[0] == type ? v[1] : null;

        static void Set(string key, string type, string value) { Store[key] = new[] { type, value }; Save(); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            int.TryParse(Get(key, "int"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            float.TryParse(Get(key, "float"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static bool HasKey(string key) => key != null && Store.ContainsKey(key);
        public static void DeleteKey(string key) { if (key != null && Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(EngineCore.DataFolder);
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(Store));
            File.Move(tmp, FilePath, true);
        }
    }

    public enum AndroidActivityIndicatorStyle { Large = 0 }

    // The device's activity indicator; nothing is shown.
    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the
        /// device's real resolution.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Input
    {
        /// <summary>
        /// No key ever reads as pressed in this stub, so the Escape (back) key never fires, unlike
        /// Unity, which reports real key presses.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Error.WriteLine("[log] " + message);
    }

    public sealed class CrashReport
    {
        public readonly string text;
        CrashReport() { }
        public static CrashReport[] reports => new CrashReport[0];
        public static void RemoveAll() { }
    }

    public class AsyncOperation
    {
        internal AsyncOperation() { }
    }

    public static class Resources
    {
        /// <summary>
        /// Both overloads return null for any path in this stub, unlike Unity, which returns the
        /// asset stored under that path in a Resources folder.
        /// </summary>
        public static Object Load(string path) => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }
        public void Dispose() { }
        /// <summary>
        /// Nothing reaches Java in this stub: calls and field reads give the default value of the
        /// requested type, unlike Unity, which calls the Java method or reads the field.
        /// </summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public FieldType Get<FieldType>(string fieldName) => default;
        public FieldType GetStatic<FieldType>(string fieldName) => default;
    }

    // Static calls reach EngineHost.AndroidStaticCall (the Player's device), if set.
    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) =>
            EngineHost.AndroidStaticCall?.Invoke(className, methodName, args ?? new object[0]);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            var r = EngineHost.AndroidStaticCall?.Invoke(className, methodName, args ?? new object[0]);
            return r is ReturnType t ? t : default;
        }
    }
}
