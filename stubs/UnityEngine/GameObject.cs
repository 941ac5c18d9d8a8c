// Plain stand-in for part of the Unity engine: GameObject, Component and Behaviour (components, active state, tags, the Find calls).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true, asset, keep;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Host.assetMode > 0;
            Host.BeginDefer();
            try
            {
                Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
                Host.Register(this);
                foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
                Host.Refresh(this);
            }
            finally { Host.EndDefer(); }
        }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            Host.Refresh(this);
        }
        internal void Attach(Component c) { c.go = this; comps.Add(c); if (c is Transform t) transform = t; }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ToRect();
            if (type == typeof(Transform)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.Track(c);
            Host.Refresh(this);
            return c;
        }
        RectTransform ToRect()
        {
            if (transform is RectTransform rt) return rt;
            var old = transform; rt = new RectTransform();
            rt.lp = old.lp; rt.lr = old.lr; rt.ls = old.ls; rt._parent = old._parent; rt.children.AddRange(old.children);
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            foreach (var ch in rt.children) ch._parent = rt;
            rt.go = this; comps[comps.IndexOf(old)] = rt; transform = rt; old.destroyed = true;
            return rt;
        }
        static bool Match<T>(Component c) => c is T && !c.destroyed;
        public T GetComponent<T>() { foreach (var c in comps) if (Match<T>(c)) return (T)(object)c; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => comps.Where(Match<T>).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; r.AddRange(g.GetComponents<T>()); foreach (var ch in g.transform.children.ToList()) Walk(ch.gameObject); }
            Walk(this);
            return r.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents<T>());
            return r.ToArray();
        }
        public static GameObject Find(string name)
        {
            foreach (var go in Host.Scene())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    var p = name.TrimStart('/'); int i = p.IndexOf('/');
                    if (i < 0) { if (go.transform.parent == null && go.name == p) return go; continue; }
                    if ((go.transform.parent == null || name[0] != '/') && i > 0 && go.name == p.Substring(0, i)) { var t = go.transform.Find(p.Substring(i + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
                }
                else if (go.name == name) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Scene().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; if (this is MonoBehaviour mb && go != null) Host.Sync(mb); }
        }
        public bool isActiveAndEnabled => enabledField && go != null && !go.asset && go.activeInHierarchy;
    }
}
