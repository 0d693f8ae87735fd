// Stand-in for the Unity engine: rigidbodies, colliders, collisions and the plain physics step and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Acceleration exist here; Unity also offers Impulse and VelocityChange.
    /// </summary>
    public enum ForceMode { Force, Acceleration }

    public sealed class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        [NonSerialized] Vector3 accel;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            accel += mode == ForceMode.Force ? force * (1f / mass) : force;
        }
        void OnEnable() => Physics.Track(Physics.bodies, this, true);
        void OnDisable() => Physics.Track(Physics.bodies, this, false);
        internal void Step(float dt)
        {
            if (isKinematic) { accel = Vector3.zero; return; }
            velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            accel = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    // World shape of a collider: an axis-aligned box, or a sphere when r > 0.
    internal struct Shape { public Bounds b; public Vector3 c; public float r; }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        void OnEnable() => Physics.Track(Physics.colliders, this, true);
        void OnDisable() => Physics.Track(Physics.colliders, this, false);
        internal virtual Shape GetShape() => Box(Vector3.zero, Vector3.one);
        internal Shape Box(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i >> 1 & 2) - 1))));
            return new Shape { b = b, c = b.center };
        }
        internal Shape Ball(Vector3 center, float radius)
        {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Shape { b = new Bounds(c, Vector3.one * (2 * r)), c = c, r = r };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Box keeps the world axis-aligned bounds of the transformed corners, so a rotated box
        /// acts as that larger upright box, unlike Unity's oriented box.
        /// </summary>
        internal override Shape GetShape() => Box(center, size);
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape GetShape() => Ball(center, radius);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        /// <summary>
        /// The capsule acts as its enclosing box, so its rounded ends count as solid corners,
        /// unlike Unity.
        /// </summary>
        internal override Shape GetShape()
        {
            Vector3 s = Vector3.one * (2 * radius);
            s[direction] = Mathf.Max(height, 2 * radius);
            return Box(center, s);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Only the mesh's bounding box is used, not its triangles as in Unity.
        /// </summary>
        internal override Shape GetShape()
        {
            Mesh m = sharedMesh;
            if (m == null) { var f = GetComponent<MeshFilter>(); if (f != null) m = f.sharedMesh; }
            return m == null ? Box(Vector3.zero, Vector3.zero) : Box(m.bounds.center, m.bounds.size);
        }
    }

    /// <summary>
    /// Has no members and takes no part in any physics here.
    /// </summary>
    public class Collider2D : Behaviour { }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    /// <summary>
    /// Unity's hit also has a normal, transform and rigidbody, which are absent here.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        struct Pair { public Collider a, b; public Rigidbody ra, rb; public bool trigger; public Vector3 p; }
        static List<Pair> touching = new List<Pair>();

        internal static void Track<T>(List<T> list, T item, bool on) where T : Component
        {
            list.RemoveAll(x => x == null || ReferenceEquals(x, item));
            if (on) list.Add(item);
        }
        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(Shape a, Shape b, out Vector3 p)
        {
            if (a.r > 0 && b.r > 0) { p = (a.c + b.c) * 0.5f; return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r); }
            if (a.r > 0 || b.r > 0)
            {
                Shape s = a.r > 0 ? a : b, o = a.r > 0 ? b : a;
                p = o.b.ClosestPoint(s.c);
                return (p - s.c).sqrMagnitude <= s.r * s.r;
            }
            p = (Vector3.Max(a.b.min, b.b.min) + Vector3.Min(a.b.max, b.b.max)) * 0.5f;
            return a.b.Intersects(b.b);
        }

        // One fixed step: integrate bodies, then find overlaps of bodies' colliders with all colliders and send messages.
        public static void Simulate(float step)
        {
            // Bodies are only moved by their own velocity: overlaps below produce messages but
            // never push bodies apart or change velocity, unlike Unity's solver.
            foreach (var r in bodies.ToArray()) if (r != null && r.gameObject.activeInHierarchy) r.Step(step);
            var live = new List<(Collider c, Rigidbody r, Shape s)>();
            foreach (var c in colliders.ToArray())
            {
                if (!Live(c)) continue;
                var r = c.attachedRigidbody;
                Shape s = c.GetShape();
                if (r != null && !r.isKinematic && r.velocity.sqrMagnitude > 0)
                {   // swept box over this step so fast bodies do not pass through thin colliders
                    Vector3 back = r.velocity * -step;
                    var b = s.b; b.Encapsulate(s.b.min + back); b.Encapsulate(s.b.max + back);
                    s = new Shape { b = b, c = b.center };
                }
                live.Add((c, r, s));
            }
            var now = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                var (ca, ra, sa) = live[i];
                if (ra == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var (cb, rb, sb) = live[j];
                    if (j == i || (rb != null && j < i) || ReferenceEquals(ra, rb)) continue;
                    bool trig = ca.isTrigger || cb.isTrigger;
                    if (!trig && ra.isKinematic && (rb == null || rb.isKinematic)) continue;
                    if (Overlap(sa, sb, out Vector3 p)) now.Add(new Pair { a = ca, b = cb, ra = ra, rb = rb, trigger = trig, p = p });
                }
            }
            var before = touching;
            touching = now;
            foreach (var n in now)
            {
                if (!Live(n.a) || !Live(n.b)) continue; // a collider turned off by an earlier message this step gets no more
                bool was = before.Exists(o => Same(o, n));
                if (n.trigger) { Send(n.a, n.ra, was ? "OnTriggerStay" : "OnTriggerEnter", n.b); Send(n.b, n.rb, was ? "OnTriggerStay" : "OnTriggerEnter", n.a); }
                else if (!was)
                {
                    // Only OnCollisionEnter is sent for solid contacts; Unity's OnCollisionStay
                    // and OnCollisionExit never come from this stub.
                    Send(n.a, n.ra, "OnCollisionEnter", Hit(n.b, n.rb, n.p));
                    if (n.a != null && n.b != null) Send(n.b, n.rb, "OnCollisionEnter", Hit(n.a, n.ra, n.p));
                }
            }
            // Like Unity, no exit message when a collider was disabled, deactivated or destroyed.
            foreach (var o in before)
                if (o.trigger && Live(o.a) && Live(o.b) && !now.Exists(n => Same(o, n)))
                { Send(o.a, o.ra, "OnTriggerExit", o.b); Send(o.b, o.rb, "OnTriggerExit", o.a); }
        }
        static bool Same(Pair x, Pair y) => (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
        static Collision Hit(Collider other, Rigidbody r, Vector3 p) =>
            new Collision { collider = other, rigidbody = r, contacts = new[] { new ContactPoint { point = p } } };
        static void Send(Collider self, Rigidbody r, string msg, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(msg, arg);
            if (r != null && r.gameObject != go) r.gameObject.SendMessage(msg, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in colliders.ToArray())
            {
                if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = c.GetShape();
                float d;
                if (s.r > 0)
                {
                    Vector3 m = ray.origin - s.c;
                    float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - s.r * s.r, disc = b * b - q;
                    if ((q > 0 && b > 0) || disc < 0) continue;
                    // A ray starting inside a sphere hits it at distance 0 here, while Unity
                    // reports no hit for a collider containing the origin.
                    d = Mathf.Max(0, -b - Mathf.Sqrt(disc));
                }
                else if (!s.b.IntersectRay(ray, out d)) continue;
                if (d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                found = true;
            }
            return found;
        }
    }
}
