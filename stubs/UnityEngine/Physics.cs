// Stand-in for Unity's physics: box and sphere colliders in world space, line casts, ray casts
// and trigger enter/exit messages. There is no collision response and no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : (collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform);
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity and angular velocity are only stored here and nothing moves the body by them,
        /// while Unity integrates both on each physics step.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public abstract class Collider : Component
    {
        bool enabledField = true;
        public bool enabled { get => enabledField; set { enabledField = value; World.Changed(); } }
        public bool isTrigger;
        [NonSerialized] int boundsStamp = -1;
        [NonSerialized] (Vector3, Vector3) boundsShape;
        [NonSerialized] Bounds boundsCache;

        // Renewed when the transform or the collider's own shape changes.
        internal Bounds CachedBounds()
        {
            int s = transform.Stamp;
            var shape = Shape();
            if (s != boundsStamp || shape != boundsShape) { boundsCache = WorldBounds(); boundsStamp = s; boundsShape = shape; }
            return boundsCache;
        }
        internal abstract (Vector3, Vector3) Shape();

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool live => enabled && !destroyed && gameObject.live;

        // Distance along the segment, 0 to 1, where it enters the collider; a start inside misses.
        internal abstract float Enter(Vector3 a, Vector3 b);
        internal abstract Bounds WorldBounds();

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 end = ray.origin + ray.direction * maxDistance;
            float t = Enter(ray.origin, end);
            if (float.IsNaN(t)) return false;
            hit = new RaycastHit { point = ray.origin + (end - ray.origin) * t, distance = maxDistance * t, collider = this };
            return true;
        }

        internal override void OnRemoved() => Physics.contacts.RemoveWhere(p => p.a == this || p.b == this);
    }

    internal struct Bounds
    {
        public Vector3 min, max;
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3) Shape() => (center, size);

        internal override float Enter(Vector3 a, Vector3 b)
        {
            Vector3 la = transform.InverseTransformPoint(a), lb = transform.InverseTransformPoint(b);
            Vector3 min = center - size / 2, max = center + size / 2;
            float t0 = 0, t1 = 1;
            for (int i = 0; i < 3; i++)
            {
                float s = Get(la, i), d = Get(lb, i) - s, lo = Get(min, i), hi = Get(max, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (s < lo || s > hi) return float.NaN;
                    continue;
                }
                float u = (lo - s) / d, v = (hi - s) / d;
                if (u > v) (u, v) = (v, u);
                t0 = Math.Max(t0, u);
                t1 = Math.Min(t1, v);
                if (t0 > t1) return float.NaN;
            }
            if (Inside(la, min, max)) return float.NaN;
            return t0;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal Vector3[] Corners()
        {
            var c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = transform.TransformPoint(center + Vector3.Scale(size / 2,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return c;
        }

        internal override Bounds WorldBounds()
        {
            var c = Corners();
            return new Bounds
            {
                min = new Vector3(c.Min(p => p.x), c.Min(p => p.y), c.Min(p => p.z)),
                max = new Vector3(c.Max(p => p.x), c.Max(p => p.y), c.Max(p => p.z))
            };
        }

        internal Vector3 ClosestPoint(Vector3 world)
        {
            Vector3 l = transform.InverseTransformPoint(world) - center;
            Vector3 h = size / 2;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(l + center);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override (Vector3, Vector3) Shape() => (center, new Vector3(radius, 0, 0));

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override float Enter(Vector3 a, Vector3 b)
        {
            Vector3 c = WorldCenter, d = b - a, f = a - c;
            float r = WorldRadius;
            if (f.sqrMagnitude < r * r) return float.NaN;
            float qa = Vector3.Dot(d, d), qb = 2 * Vector3.Dot(f, d), qc = f.sqrMagnitude - r * r;
            float disc = qb * qb - 4 * qa * qc;
            if (qa < 1e-12f || disc < 0) return float.NaN;
            float t = (-qb - (float)Math.Sqrt(disc)) / (2 * qa);
            return t >= 0 && t <= 1 ? t : float.NaN;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 c = WorldCenter, r = Vector3.one * WorldRadius;
            return new Bounds { min = c - r, max = c + r };
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider a, Collider b)> contacts = new HashSet<(Collider, Collider)>();

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, out _, DefaultRaycastLayers);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Linecast(start, end, out hitInfo, DefaultRaycastLayers);

        // The nearest collider on the line, triggers included.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            Vector3 lo = new Vector3(Math.Min(start.x, end.x), Math.Min(start.y, end.y), Math.Min(start.z, end.z));
            Vector3 hi = new Vector3(Math.Max(start.x, end.x), Math.Max(start.y, end.y), Math.Max(start.z, end.z));
            var line = new Bounds { min = lo, max = hi };
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.CachedBounds().Intersects(line)) continue;
                float t = c.Enter(start, end);
                if (float.IsNaN(t) || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = start + (end - start) * t, distance = (end - start).magnitude * t, collider = c };
            }
            return best != float.MaxValue;
        }

        static List<Collider> colliders = new List<Collider>();
        static int collidersVersion = -1;

        internal static List<Collider> Colliders()
        {
            if (collidersVersion == World.version) return colliders;
            colliders = new List<Collider>();
            foreach (var g in World.objects)
                if (g.live)
                    foreach (var c in g.components)
                        if (c is Collider col && col.enabled && !col.destroyed) colliders.Add(col);
            collidersVersion = World.version;
            return colliders;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (!a.CachedBounds().Intersects(b.CachedBounds())) return false;
            if (a is SphereCollider sa && b is SphereCollider sb)
                return (sa.WorldCenter - sb.WorldCenter).magnitude <= sa.WorldRadius + sb.WorldRadius;
            if (a is BoxCollider ba && b is SphereCollider s) return (ba.ClosestPoint(s.WorldCenter) - s.WorldCenter).magnitude <= s.WorldRadius;
            if (b is BoxCollider bb && a is SphereCollider s2) return (bb.ClosestPoint(s2.WorldCenter) - s2.WorldCenter).magnitude <= s2.WorldRadius;
            return BoxesOverlap((BoxCollider)a, (BoxCollider)b);
        }

        // Separating axis test over the face normals of both boxes and their cross products.
        static bool BoxesOverlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] ca = a.Corners(), cb = b.Corners();
            var axes = new List<Vector3>();
            Vector3[] na = { a.transform.right, a.transform.up, a.transform.forward };
            Vector3[] nb = { b.transform.right, b.transform.up, b.transform.forward };
            axes.AddRange(na);
            axes.AddRange(nb);
            foreach (var x in na) foreach (var y in nb) axes.Add(Vector3.Cross(x, y));
            foreach (var axis in axes)
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                float amin = ca.Min(p => Vector3.Dot(p, axis)), amax = ca.Max(p => Vector3.Dot(p, axis));
                float bmin = cb.Min(p => Vector3.Dot(p, axis)), bmax = cb.Max(p => Vector3.Dot(p, axis));
                if (amax < bmin || bmax < amin) return false;
            }
            return true;
        }

        // Trigger messages go to both sides when one is a trigger and one has a Rigidbody on or above it.
        internal static void Step()
        {
            var all = Colliders().ToList();
            var body = all.ToDictionary(c => c, c => c.attachedRigidbody, ReferenceEqualityComparer.Instance);
            var moving = all.Where(c => body[c] != null).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in moving)
                foreach (var b in all)
                {
                    if (ReferenceEquals(a, b) || (!a.isTrigger && !b.isTrigger)) continue;
                    if (ReferenceEquals(body[a], body[b])) continue;
                    var key = a.id < b.id ? (a, b) : (b, a);
                    if (now.Contains(key) || !Overlap(a, b)) continue;
                    now.Add(key);
                }
            // Only enter and exit messages are sent here. Unity also sends OnTriggerStay to each
            // pair that stays overlapping from one step to the next, and this stub never does.
            foreach (var p in now.Where(p => !contacts.Contains(p)).ToArray()) Send(p, "OnTriggerEnter");
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToArray())
                if (p.a.live && p.b.live) Send(p, "OnTriggerExit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            if (!p.a.live || !p.b.live) return;
            Deliver(p.a, p.b, message);
            if (p.a.live && p.b.live) Deliver(p.b, p.a, message);
        }

        static void Deliver(Collider to, Collider other, string message)
        {
            to.gameObject.SendMessage(message, other);
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject && rb.gameObject.live) rb.gameObject.SendMessage(message, other);
        }
    }
}
