// Plain stand-in for part of the Unity engine: Transform and RectTransform hierarchy (world from the parents' position, rotation, scale) and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position { get => _parent == null ? lp : _parent.TransformPoint(lp); set => lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
        public Quaternion rotation { get => _parent == null ? lr : _parent.rotation * lr; set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        /// <summary>
        /// lossyScale multiplies the local scales up the chain and ignores rotation, so under a
        /// rotated parent with non-uniform scale it differs from Unity's value.
        /// </summary>
        public Vector3 lossyScale { get { var s = ls; for (var p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p.ls); return s; } }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 TransformPoint(Vector3 p) { for (var t = this; t != null; t = t._parent) p = t.lr * Vector3.Scale(t.ls, p) + t.lp; return p; }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (p != null && p.go.asset != go.asset) Host.SetAsset(go, p.go.asset);
            Host.Refresh(go);
        }
        internal IEnumerable<Transform> SelfAndDescendants() { yield return this; foreach (var c in children.ToList()) foreach (var d in c.SelfAndDescendants()) yield return d; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public int GetSiblingIndex() => _parent?.children.IndexOf(this) ?? Host.Scene().Where(g => g.transform._parent == null).ToList().IndexOf(go);
        /// <summary>
        /// For a root object this stub does nothing, while Unity moves the root within the scene's
        /// order.
        /// </summary>
        public void SetSiblingIndex(int i) { if (_parent == null) return; var l = _parent.children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector3 anchoredPosition3D { get => lp; set => lp = value; }
        /// <summary>
        /// The rect is sizeDelta placed around the pivot; Unity also widens it by the parent's size
        /// when the anchors are apart, and this stub has no anchors.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    // Screen space is world space when no camera is given (an overlay canvas), else the camera's plain map.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 w = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(w);
            // This always reports a hit, while Unity returns false when the screen point's ray
            // misses the rectangle's plane.
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var l);
            return rect.rect.Contains(l);
        }
    }
}
