// Stand-in for UnityEngine.Application and UnityEngine.PlayerPrefs (Unity engine): folders from environment variables, prefs kept in a file on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static string m_persistentDataPath, m_streamingAssetsPath, m_dataPath, tempRoot;

        public static string persistentDataPath { get { World.EnsurePaths(); return m_persistentDataPath; } }
        public static string streamingAssetsPath { get { World.EnsurePaths(); return m_streamingAssetsPath; } }
        public static string dataPath { get { World.EnsurePaths(); return m_dataPath; } }
        /// <summary>
        /// This is always true here. Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // The language comes from the current UI culture's neutral ancestor. For example,
                // en-US climbs to en, whose English name "English" parses to
                // SystemLanguage.English. Unity reads the operating system's language instead.
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.Parent.Equals(CultureInfo.InvariantCulture) && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            StandIn.Host.QuitRequested = true;
        }

        /// <summary>
        /// The URL is only recorded for the host to inspect. Unity hands the URL to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { StandIn.Host.OpenedUrls.Add(url); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // read back from the file of persistentDataPath when a world starts
        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            var saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath));
            foreach (var p in saved.Ints) prefs[p.Key] = p.Value;
            foreach (var p in saved.Floats) prefs[p.Key] = p.Value;
            foreach (var p in saved.Strings) prefs[p.Key] = p.Value;
        }

        static Dictionary<string, object> Prefs { get { if (prefs == null) Load(); return prefs; } }

        class Saved
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        public static void Save()
        {
            var saved = new Saved();
            foreach (var p in Prefs)
            {
                if (p.Value is int i) saved.Ints[p.Key] = i;
                else if (p.Value is float f) saved.Floats[p.Key] = f;
                else saved.Strings[p.Key] = (string)p.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }
}
