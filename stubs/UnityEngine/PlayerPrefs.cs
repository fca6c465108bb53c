// Stand-in for UnityEngine.PlayerPrefs (engine): kept in memory, written to a JSON file in Application.persistentDataPath.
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
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    var path = FilePath;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Dictionary<string, T> target, string key, T value)
        {
            lock (gate)
            {
                Data.ints.Remove(key);
                Data.floats.Remove(key);
                Data.strings.Remove(key);
                target[key] = value;
                // Each Set writes the whole JSON file at once, and so does DeleteKey. Unity
                // instead keeps changes in memory and writes them to disk on Save or when the
                // application quits, so here a change survives even without calling Save.
                Write();
            }
        }

        static T Get<T>(Dictionary<string, T> source, string key, T defaultValue) => source.TryGetValue(key, out var v) ? v : defaultValue;

        static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        public static bool HasKey(string key)
        {
            lock (gate) return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value) { lock (gate) Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { lock (gate) Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { lock (gate) Set(Data.strings, key, value); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (gate) return Get(Data.ints, key, defaultValue); }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (gate) return Get(Data.floats, key, defaultValue); }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (gate) return Get(Data.strings, key, defaultValue); }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Data.ints.Remove(key);
                Data.floats.Remove(key);
                Data.strings.Remove(key);
                Write();
            }
        }

        public static void Save() { lock (gate) Write(); }

        /// <summary>Forgets the loaded values; the next call reloads them from the current persistent data path.</summary>
        internal static void Reset() { lock (gate) store = null; }
    }
}
