// Stand-in for UnityEngine.Application and PlayerPrefs: the platform comes from the start's settings, prefs live in a file in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform => Engine.Platform;
        /// <summary>
        /// In this stub it is the same folder as dataPath, created on first read; in Unity the two
        /// differ, and persistentDataPath is a per-user writable folder.
        /// </summary>
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        public static string dataPath => Engine.DataPath;
        public static string streamingAssetsPath => Path.Combine(Engine.DataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(Engine.DataPath, "cache");
        public static bool isEditor => Engine.Platform == RuntimePlatform.WindowsEditor || Engine.Platform == RuntimePlatform.OSXEditor || Engine.Platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => Engine.Platform == RuntimePlatform.Android || Engine.Platform == RuntimePlatform.IPhonePlayer;
        public static string version => "1.6.2";
        /// <summary>
        /// Starts at 60 in this stub, while Unity's default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }

        /// <summary>No browser here: the URL is printed.</summary>
        public static void OpenURL(string url) => Engine.Print("[open-url] " + url);

        /// <summary>
        /// Only prints in this stub, while Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.Print("[quit]");
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                return values;
            }
        }

        static void Write(string key, string value)
        {
            Values[key] = value;
            // In this stub every change is written to disk at once, while Unity keeps changes in
            // memory until Save or quit.
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetString(string key, string value) => Write(key, value ?? "");
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Write(key, value.ToString());
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetFloat(string key, float value) => Write(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard; the console's tree shows it.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class WWW
    {
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
    }
}
