// Stand-in for Unity's PlayerPrefs: written through to playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store;
        static string _file;

        static Store Current
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (file != _file)
                {
                    _file = file;
                    _store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return _store;
            }
        }

        /// <summary>
        /// Each SetInt, SetString and DeleteKey calls this, so every change writes the whole store
        /// to the file at once. Unity keeps changes in memory and writes them to disk on quit or on
        /// PlayerPrefs.Save.
        /// </summary>
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(_store));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.Strings.Remove(key);
            _store.Ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Current.Ints.Remove(key);
            _store.Strings[key] = value;
            Save();
        }

        public static bool HasKey(string key) { return Current.Ints.ContainsKey(key) || _store.Strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Current.Ints.Remove(key);
            _store.Strings.Remove(key);
            Save();
        }
    }
}
