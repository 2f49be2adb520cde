// Stand-in for the Unity engine's 3D physics (UnityEngine, PhysicsModule): Collider and BoxCollider with bounds from
// their transform, and Physics.RaycastNonAlloc over the live box colliders; no bodies, no contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public abstract Bounds bounds { get; }
        internal bool IsLive => !m_Destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        /// <summary>The box of the turned and scaled corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var h = m_Size * 0.5f;
                var b = new Bounds(transform.TransformPoint(m_Center - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
                return b;
            }
        }
    }

    public static class Physics
    {
        /// <summary>The live colliders the ray enters (or starts in), nearest first.</summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results)
        {
            var hits = new List<RaycastHit>();
            // Each collider is tested as its axis-aligned bounds, so a turned BoxCollider can be
            // hit where Unity's exact box test misses. A ray that starts inside a box is hit at
            // distance 0 here, while Unity skips such colliders.
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => c.IsLive))
                if (Enter(ray, c.bounds, out var t)) hits.Add(new RaycastHit(c, t));
            int n = 0;
            foreach (var h in hits.OrderBy(h => h.distance))
            {
                if (n >= results.Length) break;
                results[n++] = h;
            }
            return n;
        }

        static bool Enter(Ray ray, Bounds b, out float t)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            t = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], lo = b.min[axis], hi = b.max[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }

    public struct RaycastHit
    {
        readonly Collider m_Collider;
        internal readonly float distance;

        internal RaycastHit(Collider collider, float distance) { m_Collider = collider; this.distance = distance; }

        public Collider collider => m_Collider;
    }
}
