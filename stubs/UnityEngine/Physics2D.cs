// Plain stand-in for part of the Unity engine: 2D physics with axis-aligned boxes, Rigidbody2D, collision and trigger messages, ray and box casts, LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        // A name not seen yet gets the next free user layer (8 and up), as if the project had defined it.
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
            for (i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            return -1;
        }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        public Vector2 velocity;
        public float gravityScale = 1, mass = 1;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        public RigidbodyType2D bodyType { get => type; set => type = value; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);
        internal virtual Vector2 LocalHalf => Vector2.zero;
        internal virtual Vector2 LocalCenter => offset;
        internal bool Live => enabledField && !destroyed && go != null && !go.asset && go.activeInHierarchy;
        /// <summary>
        /// Every shape becomes an axis-aligned box from the transform's position and lossy scale
        /// with rotation ignored, so a circle acts as its bounding square and an edge as its
        /// bounding rectangle; Unity tests the true rotated shapes.
        /// </summary>
        internal void Box(out Vector2 min, out Vector2 max)
        {
            var t = transform; var s = t.lossyScale;
            Vector2 c = t.TransformPoint(LocalCenter), h = LocalHalf;
            h = new Vector2(Math.Abs(h.x * s.x), Math.Abs(h.y * s.y));
            min = c - h; max = c + h;
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        internal override Vector2 LocalHalf => size * 0.5f + Vector2.one * edgeRadius;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalHalf => Vector2.one * radius;
    }
    public class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius;
        public Vector2[] points { set => pts = (Vector2[])value.Clone(); }
        Vector2 Min => pts.Aggregate(pts[0], Vector2.Min);
        Vector2 Max => pts.Aggregate(pts[0], Vector2.Max);
        internal override Vector2 LocalHalf => (Max - Min) * 0.5f + Vector2.one * edgeRadius;
        internal override Vector2 LocalCenter => offset + (Max + Min) * 0.5f;
    }

    public struct ContactPoint2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool autoSimulation = true, queriesHitTriggers = true;
        static readonly bool[,] ignored = new bool[32, 32];
        internal class Contact { public Collider2D a, b; public bool trigger; }
        internal static List<Contact> contacts = new List<Contact>();
        internal static void Reset() { autoSimulation = true; contacts.Clear(); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
        static List<Collider2D> Colliders() => Host.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.Live).ToList();
        static bool Dynamic(Rigidbody2D rb) => !(rb is null) && rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic;
        struct Box2 { public Vector2 min, max; }
        static Vector2 Overlap(Box2 a, Box2 b) => new Vector2(Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));
        static Box2 BoxOf(Collider2D c) { c.Box(out var a, out var b); return new Box2 { min = a, max = b }; }
        public static bool Simulate(float step)
        {
            var bodies = Host.Scene().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null && rb.simulated).ToList();
            foreach (var rb in bodies)
            {
                if (rb.bodyType == RigidbodyType2D.Static) { rb.velocity = Vector2.zero; continue; }
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += gravity * rb.gravityScale * step;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0;
                var p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + rb.velocity.x * step, p.y + rb.velocity.y * step, p.z);
            }
            var cols = Colliders();
            var rbOf = cols.ToDictionary(c => c, c => c.attachedRigidbody);
            var box = cols.ToDictionary(c => c, BoxOf);
            // Push dynamic bodies out of solid colliders, deepest overlap first, along the shallowest axis.
            var solid = cols.Where(c => !c.isTrigger).ToList();
            void Shift(Rigidbody2D r, Vector2 d)
            {
                r.transform.position += (Vector3)d;
                foreach (var c in solid) if (ReferenceEquals(rbOf[c], r)) { var bx = box[c]; bx.min += d; bx.max += d; box[c] = bx; }
            }
            foreach (var rb in bodies.Where(Dynamic))
                foreach (var c in solid.Where(c => ReferenceEquals(rbOf[c], rb)).ToList())
                    for (int pass = 0; pass < 4; pass++)
                    {
                        Collider2D best = null; float area = 0; Vector2 ov = default;
                        foreach (var o in solid)
                        {
                            if (ReferenceEquals(rbOf[o], rb) || ignored[c.go.layer, o.go.layer]) continue;
                            var v = Overlap(box[c], box[o]);
                            if (v.x > 1e-5f && v.y > 1e-5f && v.x * v.y > area) { area = v.x * v.y; best = o; ov = v; }
                        }
                        if (best == null) break;
                        Box2 a = box[c], bb = box[best];
                        // Two dynamic bodies each take half the push whatever their masses, since
                        // mass is not read in this file; Unity's solver weighs the bodies by mass.
                        var orb = rbOf[best]; float share = Dynamic(orb) ? 0.5f : 1f;
                        Vector2 push = ov.x < ov.y ? new Vector2(a.min.x + a.max.x < bb.min.x + bb.max.x ? -ov.x : ov.x, 0) : new Vector2(0, a.min.y + a.max.y < bb.min.y + bb.max.y ? -ov.y : ov.y);
                        if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) push.x = 0;
                        if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) push.y = 0;
                        if (push.x == 0 && push.y == 0) break;
                        Shift(rb, push * share);
                        if (share < 1) Shift(orb, -push * share);
                        // Only the velocity component pointing into the other collider is zeroed,
                        // with no bounce or friction, whereas Unity applies the colliders' physics
                        // materials.
                        if (push.x != 0 && Math.Sign(rb.velocity.x) == -Math.Sign(push.x)) rb.velocity.x = 0;
                        if (push.y != 0 && Math.Sign(rb.velocity.y) == -Math.Sign(push.y)) rb.velocity.y = 0;
                    }
            // Contacts: start and end messages on both sides.
            var now = new List<Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = rbOf[a], rbb = rbOf[b];
                    if (ra is null && rbb is null || ReferenceEquals(ra, rbb) || ignored[a.go.layer, b.go.layer]) continue;
                    bool trig = a.isTrigger || b.isTrigger;
                    if (!trig && !Dynamic(ra) && !Dynamic(rbb)) continue;
                    var v = Overlap(box[a], box[b]);
                    if (trig ? v.x > 0 && v.y > 0 : v.x > -1e-3f && v.y > -1e-3f) now.Add(new Contact { a = a, b = b, trigger = trig });
                }
            static (int, int) Key(Contact c) => c.a.id < c.b.id ? (c.a.id, c.b.id) : (c.b.id, c.a.id);
            var old = contacts; contacts = now;
            var oldKeys = new HashSet<(int, int)>(old.Select(Key)); var newKeys = new HashSet<(int, int)>(now.Select(Key));
            foreach (var c in now) Send(c, oldKeys.Contains(Key(c)) ? "Stay" : "Enter");
            foreach (var o in old) if (!newKeys.Contains(Key(o))) Send(o, "Exit");
            return true;
        }
        static void Send(Contact c, string phase)
        {
            if (c.trigger) { Message(c.a, "OnTrigger" + phase + "2D", c.b); Message(c.b, "OnTrigger" + phase + "2D", c.a); return; }
            Message(c.a, "OnCollision" + phase + "2D", Make(c.b));
            Message(c.b, "OnCollision" + phase + "2D", Make(c.a));
        }
        /// <summary>
        /// Each Collision2D carries one empty ContactPoint2D, while Unity fills contacts with real
        /// contact positions and normals.
        /// </summary>
        static Collision2D Make(Collider2D other) => new Collision2D { collider = other, contacts = new[] { new ContactPoint2D() } };
        static void Message(Collider2D target, string msg, object arg)
        {
            if (target.destroyed || target.go == null || target.go.destroyed) return;
            var gos = new List<GameObject> { target.go };
            var rb = target.attachedRigidbody;
            if (rb != null && rb.go != target.go) gos.Add(rb.go);
            foreach (var g in gos) foreach (var mb in g.comps.OfType<MonoBehaviour>().ToList()) if (!mb.destroyed && g.activeInHierarchy) Host.CallMessage(mb, msg, arg);
        }
        // Queries test the same boxes.
        static IEnumerable<Collider2D> Query(int mask) => Colliders().Where(c => (mask & (1 << c.go.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
        static bool RayBox(Vector2 o, Vector2 d, Vector2 mn, Vector2 mx, out float t)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity; t = 0;
            for (int k = 0; k < 2; k++)
            {
                float oo = k == 0 ? o.x : o.y, dd = k == 0 ? d.x : d.y, lo = k == 0 ? mn.x : mn.y, hi = k == 0 ? mx.x : mx.y;
                if (Math.Abs(dd) < 1e-9f) { if (oo < lo || oo > hi) return false; continue; }
                float a = (lo - oo) / dd, b = (hi - oo) / dd;
                if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, b);
            }
            if (t0 > t1 || t1 < 0) return false;
            t = Math.Max(0, t0);
            return true;
        }
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized; var hits = new List<RaycastHit2D>();
            foreach (var c in Query(layerMask))
            {
                c.Box(out var mn, out var mx);
                if (RayBox(origin, d, mn - half, mx + half, out var t) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Cast(origin, Vector2.zero, direction, distance, layerMask).FirstOrDefault();
        /// <summary>
        /// angle is ignored, so the cast box always stays axis-aligned; Unity rotates the cast box
        /// by angle.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Cast(origin, size * 0.5f, direction, distance, layerMask).FirstOrDefault();
    }
}
