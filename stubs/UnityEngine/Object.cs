// Plain stand-in for part of the Unity engine: Object (Unity's null rule, Instantiate by deep copy, Destroy, Find) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        internal static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); return la && lb ? ReferenceEquals(a, b) : la == lb; }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static Object Instantiate(Object original) => Cloner.Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (Alive(obj)) Host.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
        /// <summary>
        /// Marks the GameObject whether or not it is a root, whereas Unity applies
        /// DontDestroyOnLoad only to root GameObjects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in Host.Scene())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.comps) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
            }
            return r.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { var s = (ScriptableObject)Activator.CreateInstance(type, true); s.name = ""; Host.CallMessage(s, "Awake"); Host.CallMessage(s, "OnEnable"); return s; }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    // Copies objects the way Unity's Instantiate does: serialized fields copied, references into the copied tree remapped.
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy;
                if (original.GetType().Assembly == typeof(Object).Assembly) { copy = (Object)CloneShallow(original); copy.id = ++Object.nextId; }
                else { copy = (Object)Activator.CreateInstance(original.GetType(), true); CopyFields(original, copy, new Dictionary<Object, Object>()); }
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Host.BeginDefer();
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToList()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
                foreach (var kv in map.ToList()) if (kv.Key is Transform t) CopyFields(t, (Component)kv.Value, map);
                var tr = root.transform;
                if (parent != null) tr.SetParent(parent, false);
                Host.Refresh(root);
            }
            finally { Host.EndDefer(); }
            return original is GameObject ? root : map[original];
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelf;
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                go.Attach(nc);
                Host.Track(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform.children.ToList())
            {
                var cg = CopyTree(ch.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(Object); k = k.BaseType)
                foreach (var fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsInitOnly || fi.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    if (k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour)) continue;
                    bool stub = k.Assembly == typeof(Object).Assembly;
                    if (stub && k == typeof(Transform) && (fi.Name == "children" || fi.Name == "_parent")) continue;
                    if (stub || fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) list.Add(fi);
                }
            return fieldCache[t] = list.ToArray();
        }
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (v == null && f.DeclaringType.Assembly != typeof(Object).Assembly) v = Empty(f.FieldType);
                if (TryCopy(v, f.FieldType, map, 0, out var r)) f.SetValue(dst, r);
            }
        }
        // Unity's serializer never leaves a serialized string, array or list null.
        static object Empty(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null;
        static bool TryCopy(object v, Type ft, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null) return !ft.IsValueType;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (depth > 8) return false;
            if (t.IsArray)
            {
                var a = (Array)v; var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { if (!TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out var e)) return false; na.SetValue(e, i); }
                r = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v; var nl = (IList)Activator.CreateInstance(t); var et = t.GetGenericArguments()[0];
                foreach (var x in l) { if (!TryCopy(x, et, map, depth + 1, out var e)) return false; nl.Add(e); }
                r = nl; return true;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == typeof(Object).Assembly) return true;
                // Structs from outside this assembly are copied field by field whether or not they
                // are marked [Serializable]; Unity serializes only custom structs that carry the
                // attribute.
                object box = v; CopyInto(v, box, map, depth); r = box; return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return false;
            var n = RuntimeHelpers.GetUninitializedObject(t);
            try { n = Activator.CreateInstance(t, true); } catch { }
            CopyInto(v, n, map, depth);
            r = n; return true;
        }
        static void CopyInto(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var k = src.GetType(); k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unlike Fields, this loop does not skip readonly fields, so those of nested
                    // serializable objects get copied; Unity's serializer leaves readonly fields
                    // alone.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true) || k.Assembly == typeof(Object).Assembly)) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth + 1, out var x)) f.SetValue(dst, x);
                }
        }
        static object CloneShallow(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
    }
}
