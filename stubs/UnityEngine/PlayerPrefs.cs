// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in one JSON file in EngineHost.DataDir, read on first use, written by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;

        static string File_ => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Prefs => s_store ?? (s_store = File.Exists(File_) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(File_)) : new Store());

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value) { Remove(key); Prefs.ints[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Prefs.strings[key] = value; }

        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
        static void Remove(string key) { Prefs.ints.Remove(key); Prefs.strings.Remove(key); }

        public static void Save()
        {
            if (s_store != null)
                File.WriteAllText(File_, JsonSerializer.Serialize(s_store));
        }
    }
}
