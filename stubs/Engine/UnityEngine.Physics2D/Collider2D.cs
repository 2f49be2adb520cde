// Stand-in for the Unity engine's 2D colliders (UnityEngine, Physics2DModule): Collider2D, BoxCollider2D and
// CircleCollider2D as shapes in the XY plane, placed by their transform (a box's bounds are the box of its turned corners).
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null;
        public abstract Bounds bounds { get; }

        /// <summary>Enabled, not destroyed and on an active object: the collider takes part in queries and contacts.</summary>
        internal bool IsLive => !m_Destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        internal abstract bool ContainsPoint(Vector2 p);
        internal Vector2 Center => transform.TransformPoint(m_Offset);
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get
            {
                var h = m_Size * 0.5f;
                var b = new Bounds(transform.TransformPoint(offset + new Vector2(-h.x, -h.y)), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, h.y)));
                var c = b.center; c.z = transform.position.z; b.center = c;
                var e = b.extents; e.z = 0; b.extents = e;
                return b;
            }
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            // The test uses the axis-aligned bounds, so for a turned box it also takes points in
            // the corners outside the real shape. Unity's point queries test the turned box
            // itself.
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        public override Bounds bounds
        {
            get
            {
                var c = (Vector3)Center; c.z = transform.position.z;
                var r = WorldRadius;
                return new Bounds(c, new Vector3(r * 2, r * 2, 0));
            }
        }

        internal override bool ContainsPoint(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
    }
}
