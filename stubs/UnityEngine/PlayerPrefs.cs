// Plain stand-in for part of the Unity engine: PlayerPrefs, kept in a JSON file in the host's data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> i = new(); public Dictionary<string, string> s = new(); }
        static Store data;
        static string File => Path.Combine(Host.DataPath, "playerprefs.json");
        static Store D
        {
            get
            {
                if (data == null) data = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Store>(System.IO.File.ReadAllText(File)) ?? new Store() : new Store();
                return data;
            }
        }
        internal static void Reset() => data = null;
        static void Remove(string key) { D.i.Remove(key); D.s.Remove(key); }
        /// <summary>
        /// Each set writes the file at once in this stub, while Unity keeps changes in memory until
        /// Save is called or the player quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); D.i[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); D.s[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => D.i.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.s.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => D.i.ContainsKey(key) || D.s.ContainsKey(key);
        public static void Save()
        {
            if (data == null) return;
            Directory.CreateDirectory(Host.DataPath);
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(data));
        }
    }
}
