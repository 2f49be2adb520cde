// Stand-in for the Unity engine's AudioClip (UnityEngine, AudioModule): a clip with a name and a length and no samples;
// a blank placeholder clip lasts one second.
namespace UnityEngine
{
    public partial class AudioClip
    {
        /// <summary>How long a blank placeholder clip lasts, in seconds.</summary>
        internal const float BlankLength = 1f;

        [SerializeField] float m_Length = BlankLength;

        public float length => m_Length;
    }
}
