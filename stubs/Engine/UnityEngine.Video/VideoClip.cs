// Stand-in for the Unity engine's VideoClip (UnityEngine.Video, VideoModule): a clip with a length and a frame rate
// and no frames; a blank placeholder clip lasts one second at 30 frames a second.
namespace UnityEngine.Video
{
    public partial class VideoClip
    {
        internal const double BlankLength = 1.0, BlankFrameRate = 30.0;

        [SerializeField] double m_Length = BlankLength;
        [SerializeField] double m_FrameRate = BlankFrameRate;

        public double length => m_Length;
        public double frameRate => m_FrameRate;
    }
}
