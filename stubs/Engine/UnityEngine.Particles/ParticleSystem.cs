// Stand-in for the Unity engine's ParticleSystem (UnityEngine, ParticleSystemModule): remembers the module values set on
// it; plays, emits and draws nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] Vector3 m_ShapeScale = Vector3.one;
        [SerializeField] float m_ShapeRadius = 1f;
        [SerializeField] MinMaxCurve m_StartSizeX = new MinMaxCurve(1f);

        public ShapeModule shape => new ShapeModule(this);
        public MainModule main => new MainModule(this);

        public void Play() { }
        public void Stop() { }
        public void Emit(EmitParams emitParams, int count) { }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float constant { get; set; }
        }

        // Modules, as in Unity, are views of their system: what is set on one is set on the system.
        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public Vector3 scale { get { return m_System.m_ShapeScale; } set { m_System.m_ShapeScale = value; } }
            public float radius { get { return m_System.m_ShapeRadius; } set { m_System.m_ShapeRadius = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSizeX { get { return m_System.m_StartSizeX; } }
        }
    }
}
