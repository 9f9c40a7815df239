// Stand-in for the Unity engine's PlayerPrefs (UnityEngine), written for this project: values kept in
// "PlayerPrefs.txt" (JSON) in the working directory, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        const string FileName = "PlayerPrefs.txt";
        static Store store;
        static string loadedFrom;

        // Loaded lazily, and again if the working directory changed.
        static Store Prefs
        {
            get
            {
                string path = Path.GetFullPath(FileName);
                if (store == null || path != loadedFrom)
                {
                    loadedFrom = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Prefs.ints.Remove(key); Prefs.floats.Remove(key); Prefs.strings.Remove(key);
            into[key] = value;
            // Every set writes the file at once. Unity keeps changes in memory and writes them on
            // Save or when the application quits.
            Save();
        }

        public static void SetInt(string key, int value) => Set(Prefs.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Prefs.floats, key, value);
        public static void SetString(string key, string value) => Set(Prefs.strings, key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Prefs.ints.Remove(key) | Prefs.floats.Remove(key) | Prefs.strings.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            loadedFrom = Path.GetFullPath(FileName);
            Save();
        }

        // Host.Reset: read the file again on next use.
        internal static void Forget() => store = null;

        public static void Save()
        {
            var s = Prefs;
            string tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(s, Formatting.Indented));
            if (File.Exists(loadedFrom)) File.Replace(tmp, loadedFrom, null);
            else File.Move(tmp, loadedFrom);
        }
    }
}
