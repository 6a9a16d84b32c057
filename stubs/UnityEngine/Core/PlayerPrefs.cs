// Stand-in for UnityEngine (Unity engine): PlayerPrefs, kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object gate = new object();
        private static Store store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    Load();
                }
                return store;
            }
        }

        // Stand-in: (re)reads the file, as Engine.Reset does.
        internal static void Load()
        {
            lock (gate)
            {
                string path = FilePath;
                store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
            }
        }

        private static void Remove(Store s, string key)
        {
            s.ints.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Remove(Data, key);
                Data.ints[key] = value;
            }
            // Every set or delete here rewrites the whole file at once. Unity keeps such changes
            // in memory and writes them on Save or when the application quits.
            Save();
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Remove(Data, key);
                Data.strings[key] = value ?? "";
            }
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (gate)
            {
                int value;
                return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                string value;
                return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Remove(Data, key);
            }
            Save();
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                store = new Store();
            }
            Save();
        }
    }
}
