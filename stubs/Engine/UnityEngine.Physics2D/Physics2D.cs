// Stand-in for the Unity engine's 2D physics (UnityEngine, Physics2DModule): Physics2D queries over the live colliders
// (enabled, on active objects), and the fixed step that moves the bodies and raises the trigger and collision messages
// for pairs that begin or end overlapping or touching. The one contact resolved: a dynamic body that runs into a
// non-trigger collider of no dynamic body is put back out of it and loses its speed into it, so it rests on it or slides
// along it; dynamic bodies pass through each other.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        static readonly Vector2 s_DefaultGravity = new Vector2(0, -9.81f);
        static readonly Dictionary<(Collider2D, Collider2D), bool> s_Contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        static bool s_Hooked;

        public static Vector2 gravity { get; set; } = s_DefaultGravity;

        internal static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.FixedStep += Step;
            EngineLoop.OnReset += () => { s_Contacts.Clear(); gravity = s_DefaultGravity; };
        }

        static Collider2D[] LiveColliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.IsLive).ToArray();

        /// <summary>The colliders a query without a layer mask sees: Unity's default mask (DefaultRaycastLayers) leaves out
        /// the Ignore Raycast layer (2).</summary>
        static IEnumerable<Collider2D> QueriedColliders() => LiveColliders().Where(c => c.gameObject.layer != 2);

        // ---- queries ----
        /// <summary>The colliders that a 3D ray passes through where it crosses each collider's plane (its z), nearest first.</summary>
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results) => GetRayIntersectionNonAlloc(ray, results, Mathf.Infinity);
        public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance)
        {
            var hits = new List<RaycastHit2D>();
            if (Math.Abs(ray.direction.z) > 1e-6f)
            {
                foreach (var c in QueriedColliders())
                {
                    var t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                    if (t < 0 || t > distance) continue;
                    var p = ray.GetPoint(t);
                    if (c.ContainsPoint(p)) hits.Add(new RaycastHit2D(c, p, -(Vector2)ray.direction, t));
                }
            }
            int n = 0;
            foreach (var h in hits.OrderBy(h => h.distance))
            {
                if (n >= results.Length) break;
                results[n++] = h;
            }
            return n;
        }

        /// <summary>Sweeps a circle from origin along direction; the first collider it touches (a box is swept as its
        /// bounds grown by the radius). A collider the circle starts in is hit at once.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var c in QueriedColliders())
            {
                float t; Vector2 normal;
                if (c is CircleCollider2D circle)
                {
                    if (!SweepCircle(origin, dir, circle.Center, circle.WorldRadius + radius, out t, out normal)) continue;
                }
                else
                {
                    var b = c.bounds;
                    if (!SweepBox(origin, dir, (Vector2)b.min - Vector2.one * radius, (Vector2)b.max + Vector2.one * radius, out t, out normal)) continue;
                }
                if (t > distance || t >= bestT) continue;
                bestT = t;
                var centroid = origin + dir * t;
                best = new RaycastHit2D(c, centroid - normal * radius, normal, t);
            }
            return best;
        }

        /// <summary>The live colliders overlapping the given one (not itself); triggers only where the filter takes them.</summary>
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (collider == null || !collider.IsLive) return 0;
            int n = 0;
            foreach (var c in LiveColliders())
            {
                if (n >= results.Length) break;
                if (c == collider || c.isTrigger && !contactFilter.m_UseTriggers) continue;
                if (Overlaps(collider, c)) results[n++] = c;
            }
            return n;
        }

        // ---- the fixed step ----
        static void Step()
        {
            var dt = Time.fixedDeltaTime;
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.IsLive)) body.Step(dt);

            var live = LiveColliders();
            var bodies = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Rigidbody2D ra = bodies[a], rb = bodies[b];
                    if (ra == null && rb == null || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Unity reports a collision only where a dynamic body takes part; a trigger needs any body.
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    if (!Overlaps(a, b)) continue;
                    // A body held at a collider stays in touch with it: one contact while it rests or slides there.
                    if (!trigger && !PushOut(a, ra, b, rb)) PushOut(b, rb, a, ra);
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            }
            var began = now.Where(p => !s_Contacts.ContainsKey(p.Key)).ToList();
            var ended = s_Contacts.Where(p => !now.ContainsKey(p.Key)).ToList();
            s_Contacts.Clear();
            foreach (var p in now) s_Contacts[p.Key] = p.Value;

            foreach (var p in ended)
                if (p.Value) SendBoth(p.Key, "OnTriggerExit2D");
            foreach (var p in began)
                if (p.Value) SendBoth(p.Key, "OnTriggerEnter2D");
                else SendBoth(p.Key, "OnCollisionEnter2D");
        }

        // The message goes to each collider's object (and its body's object, where that is another), naming the other.
        static void SendBoth((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.gameObject == null || self.gameObject.m_Destroyed) return;
            object arg = message.StartsWith("OnCollision") ? (object)new Collision2D() : other;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var body = self.m_Destroyed ? null : self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A dynamic body's collider overlapping a collider of no dynamic body: the body moves out along the
        /// shortest way and its velocity into the other is taken away.</summary>
        static bool PushOut(Collider2D self, Rigidbody2D body, Collider2D other, Rigidbody2D otherBody)
        {
            if (body == null || body.isKinematic || otherBody != null && !otherBody.isKinematic) return false;
            Penetration(self, other, out var normal, out var depth);
            var p = body.transform.position;
            body.transform.position = new Vector3(p.x + normal.x * depth, p.y + normal.y * depth, p.z);
            var into = Vector2.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
            return true;
        }

        /// <summary>How far and which way a has to move to stop overlapping b (each a circle or a box; they overlap).</summary>
        static void Penetration(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = ca.Center - cb.Center;
                normal = d.sqrMagnitude > 0 ? d.normalized : Vector2.up;
                depth = ca.WorldRadius + cb.WorldRadius - d.magnitude;
                return;
            }
            Bounds box = b.bounds, self = a.bounds;
            if (a is CircleCollider2D circle && !box.Contains(new Vector3(circle.Center.x, circle.Center.y, box.center.z)))
            {
                var closest = new Vector2(Mathf.Clamp(circle.Center.x, box.min.x, box.max.x), Mathf.Clamp(circle.Center.y, box.min.y, box.max.y));
                var d = circle.Center - closest;
                normal = d.normalized;
                depth = circle.WorldRadius - d.magnitude;
                return;
            }
            if (b is CircleCollider2D)
            {
                Penetration(b, a, out normal, out depth);
                normal = -normal;
                return;
            }
            // Boxes (or a circle whose centre is inside the box): out through the nearest side.
            float left = self.max.x - box.min.x, right = box.max.x - self.min.x, down = self.max.y - box.min.y, up = box.max.y - self.min.y;
            depth = Math.Min(Math.Min(left, right), Math.Min(down, up));
            normal = depth == up ? Vector2.up : depth == down ? Vector2.down : depth == left ? Vector2.left : Vector2.right;
        }

        // ---- shapes ----
        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var r = ca.WorldRadius + cb.WorldRadius;
                return (ca.Center - cb.Center).sqrMagnitude < r * r;
            }
            if (a is CircleCollider2D c1) return CircleBox(c1, b.bounds);
            if (b is CircleCollider2D c2) return CircleBox(c2, a.bounds);
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x && y.min.x < x.max.x && x.min.y < y.max.y && y.min.y < x.max.y;
        }

        static bool CircleBox(CircleCollider2D c, Bounds box)
        {
            var center = c.Center;
            var closest = new Vector2(Mathf.Clamp(center.x, box.min.x, box.max.x), Mathf.Clamp(center.y, box.min.y, box.max.y));
            return (closest - center).sqrMagnitude < c.WorldRadius * c.WorldRadius;
        }

        static bool SweepCircle(Vector2 origin, Vector2 dir, Vector2 center, float r, out float t, out Vector2 normal)
        {
            var m = origin - center;
            normal = -dir;
            t = 0;
            var c = Vector2.Dot(m, m) - r * r;
            if (c <= 0) return true;
            var b = Vector2.Dot(m, dir);
            var disc = b * b - c;
            if (b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * t - center).normalized;
            return true;
        }

        static bool SweepBox(Vector2 origin, Vector2 dir, Vector2 min, Vector2 max, out float t, out Vector2 normal)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            normal = -dir;
            t = 0;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                var n = new Vector2(axis == 0 ? -1 : 0, axis == 1 ? -1 : 0);
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; n = -n; }
                if (t1 > tMin) { tMin = t1; normal = n; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }

    public struct RaycastHit2D
    {
        readonly Collider2D m_Collider;
        readonly Vector2 m_Point, m_Normal;
        internal readonly float distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            m_Collider = collider; m_Point = point; m_Normal = normal; this.distance = distance;
        }

        public Collider2D collider => m_Collider;
        public Vector2 point => m_Point;
        public Vector2 normal => m_Normal;
    }

    /// <summary>What OnCollisionEnter2D receives.</summary>
    public class Collision2D { }

    public struct ContactFilter2D
    {
        internal bool m_UseTriggers;

        public ContactFilter2D NoFilter()
        {
            m_UseTriggers = true;
            return this;
        }
    }
}
