// Stand-in for the Unity engine (UnityEngine, CoreModule): the asset types that several modules share, declared here
// as partial classes; each module's folder adds the members its callers use. Also Ray, shared by rendering and physics.
using System;

namespace UnityEngine
{
    public partial class Texture : Object { }
    public partial class Texture2D : Texture { }
    public partial class RenderTexture : Texture { }
    public partial class Sprite : Object { }
    public partial class Material : Object { }
    public partial class Shader : Object { }
    public partial class Font : Object { }
    public partial class AudioClip : Object { }
    public partial class AnimationClip : Object { }
    public partial class RuntimeAnimatorController : Object { }
    public partial class Renderer : Component { }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }
}

namespace UnityEngine.Video
{
    public partial class VideoClip : Object { }
}
