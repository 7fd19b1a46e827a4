// Stand-in for UnityEngine.PlayerPrefs: values kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> All
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
                return prefs;
            }
        }

        static string Get(string key, char kind)
        {
            string v;
            return All.TryGetValue(key, out v) && v[0] == kind ? v.Substring(1) : null;
        }

        static void Set(string key, char kind, string value)
        {
            All[key] = kind + value;
            // Every set writes the whole file straight away, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        public static bool HasKey(string key) { return All.ContainsKey(key); }
        public static void DeleteKey(string key) { if (All.Remove(key)) Save(); }
        public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(All)); }
    }
}
