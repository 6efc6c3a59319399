// Stands in for the Unity engine (UnityEngine.PlayerPrefs): kept in memory and written to
// <GAME_PREFS_DIR>/playerprefs.json on Save (and on pause, quit and EngineLoop.Reset); read from
// that file on first use after start or Reset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [kind ("int", "string"), value in invariant form]
        static Dictionary<string, string[]> s_values;
        static bool s_dirty;

        static string FilePath { get { return Path.Combine(EngineSettings.PrefsDir, "playerprefs.json"); } }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string[]>();
                try
                {
                    if (File.Exists(FilePath))
                        s_values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? s_values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable file " + FilePath + ": " + e.Message); }
                return s_values;
            }
        }

        static void Set(string key, string kind, string value)
        {
            Values[key] = new[] { kind, value };
            s_dirty = true;
        }

        static string Get(string key, string kind)
        {
            return Values.TryGetValue(key, out string[] v) && v != null && v.Length == 2 && v[0] == kind ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) s_dirty = true; }

        public static void Save()
        {
            if (!s_dirty || s_values == null) return;
            Directory.CreateDirectory(EngineSettings.PrefsDir);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(s_values));
            File.Move(tmp, FilePath, true);
            s_dirty = false;
        }

        // Forget the values in memory; the next call reads the file again.
        internal static void Unload()
        {
            s_values = null;
            s_dirty = false;
        }
    }
}
