// Plain stand-in for part of the Unity engine: Resources (text assets from the host's Resources folder, prefabs from the host, blank art, one per file for LoadAll).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => cache.Clear();
        static string FindFile(string path)
        {
            var full = Path.Combine(Host.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var n = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == n);
        }
        static GameObject Prefab(string path)
        {
            if (Host.PrefabProvider == null) return null;
            Host.assetMode++;
            try { var go = Host.PrefabProvider(path); if (go != null) Host.MakeAsset(go); return go; }
            finally { Host.assetMode--; }
        }
        static Object Blank(Type t, string path)
        {
            if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || typeof(Component).IsAssignableFrom(t)) return null;
            var o = t == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)) : (Object)Activator.CreateInstance(t, true);
            o.name = Path.GetFileName(path);
            return o;
        }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var key = (path, systemTypeInstance);
            if (cache.TryGetValue(key, out var o) && o) return o;
            var t = systemTypeInstance;
            if (t == typeof(TextAsset) || t == typeof(Object)) { var f = FindFile(path); if (f != null) o = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) }; }
            if (o == null && (t == typeof(GameObject) || t == typeof(Object))) o = Prefab(path);
            if (o == null && typeof(Component).IsAssignableFrom(t)) o = Prefab(path)?.GetComponent(t);
            // A missing asset of any other type gives a new blank object named after the path
            // here, unlike Unity, which gives null for a missing asset.
            if (o == null && t != typeof(Object) && t != typeof(TextAsset) && t != typeof(GameObject)) o = Blank(t, path);
            if (o != null) cache[key] = o;
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var r = new List<Object>();
            var pre = path.TrimEnd('/') + "/";
            if (systemTypeInstance != typeof(GameObject) && !typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var dir = Path.Combine(Host.ResourcesPath, path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
                        r.Add(Load(Path.ChangeExtension(Path.GetRelativePath(Host.ResourcesPath, f), null).Replace('\\', '/'), systemTypeInstance == typeof(Object) ? typeof(TextAsset) : systemTypeInstance));
            }
            if (systemTypeInstance == typeof(TextAsset)) return r.ToArray();
            foreach (var p in Host.PrefabPaths.Where(p => p.StartsWith(pre) || p == path))
            {
                var o = Load(p, typeof(GameObject));
                if (o is GameObject go) { if (typeof(Component).IsAssignableFrom(systemTypeInstance)) { var c = go.GetComponent(systemTypeInstance); if (c != null) r.Add(c); } else if (systemTypeInstance.IsInstanceOfType(go)) r.Add(go); }
            }
            return r.Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }
    }
}
