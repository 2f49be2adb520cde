// Stand-in for the Unity engine's AnimationClip (UnityEngine, AnimationModule): a clip with a name and a length that
// samples nothing; a blank placeholder clip lasts one second. AnimationEvent: a call a clip makes at a time of it.
namespace UnityEngine
{
    public partial class AnimationClip
    {
        /// <summary>How long a blank placeholder clip (or a state without a length) plays, in seconds of game time.</summary>
        internal const float BlankLength = 1f;

        [SerializeField] float m_Length = BlankLength;

        public float length => m_Length;

        /// <summary>Whether the legacy Animation component may play the clip (a flag only).</summary>
        public bool legacy { get; set; }

        public void SampleAnimation(GameObject go, float time) { }
    }

    [System.Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }
}
