// Stand-in for the Unity engine's Rigidbody2D (UnityEngine, Physics2DModule): a body that the frame loop's fixed step
// moves by its velocity, with gravity and forces for a dynamic body; Physics2D's step resolves its contacts.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_FreezeRotation;
        internal Vector2 m_Force;
        internal float m_Torque;

        public Rigidbody2D() { Physics2D.Hook(); }

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        /// <summary>A kinematic body takes no forces, as in Unity.</summary>
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_IsKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / m_Mass;
            else m_Force += force;
        }

        public void AddTorque(float torque)
        {
            if (!m_IsKinematic) m_Torque += torque;
        }

        internal bool IsLive => !m_Destroyed && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>One fixed step: a dynamic body gains gravity and its forces over its mass and loses its drag; every
        /// body moves by its velocity.</summary>
        internal void Step(float dt)
        {
            if (!m_IsKinematic)
            {
                velocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * dt;
                velocity *= Mathf.Clamp01(1f - dt * m_Drag);
                angularVelocity += m_Torque / m_Mass * dt;
            }
            m_Force = Vector2.zero;
            m_Torque = 0;
            var p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (!m_FreezeRotation && angularVelocity != 0) rotation += angularVelocity * dt;
        }
    }
}
