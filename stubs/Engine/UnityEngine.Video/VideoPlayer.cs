// Stand-in for the Unity engine's VideoPlayer (UnityEngine.Video, VideoModule): decodes and shows nothing. Preparing
// takes one frame (a url naming a local file that isn't there raises errorReceived instead); a prepared video "plays"
// for its length in unscaled game time (its clip's length, else one second), raising frameReady each frame where asked,
// then loopPointReached, and stops.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        bool m_Preparing, m_PlayAsked, m_Playing;
        double m_Time;
        Texture m_Texture;

        public VideoSource source { get; set; }
        public string url { get; set; } = "";
        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public bool sendFrameReadyEvents { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }

        public bool isPrepared { get; private set; }
        public bool isPlaying => m_Playing && isActiveAndEnabled;
        public Texture texture => isPrepared ? m_Texture : null;

        public double length => source == VideoSource.VideoClip && clip != null ? clip.length : VideoClip.BlankLength;
        public float frameRate => (float)(source == VideoSource.VideoClip && clip != null ? clip.frameRate : VideoClip.BlankFrameRate);
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        public long frame
        {
            get { return (long)Math.Floor(m_Time * frameRate); }
            set { m_Time = Math.Max(0, value) / (double)frameRate; }
        }

        /// <summary>
        /// Enabling or disabling a track does nothing in this stub, since no audio is decoded; in
        /// Unity it turns that audio track's output on or off.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        /// <summary>
        /// Both arguments are ignored in this stub, so no AudioSource ever plays the video's sound;
        /// in Unity the track's audio is routed to the given AudioSource.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        public void Prepare()
        {
            if (!isPrepared) m_Preparing = true;
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_PlayAsked = true;
            if (isPrepared) m_Playing = true;
            else Prepare();
        }

        public void Pause()
        {
            m_Playing = false;
            m_PlayAsked = false;
        }

        public void Stop()
        {
            m_Playing = m_PlayAsked = m_Preparing = false;
            isPrepared = false;
            m_Time = 0;
        }

        // The frame loop's update (a message method of this component).
        void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                if (source == VideoSource.Url && IsMissingFile(url))
                {
                    m_PlayAsked = false;
                    errorReceived?.Invoke(this, "Cannot read file.");
                    return;
                }
                isPrepared = true;
                if (m_Texture == null) m_Texture = (Texture)EngineSerialization.CreateInstance(typeof(RenderTexture));
                if (m_PlayAsked) m_Playing = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!m_Playing) return;
            m_Time += Time.unscaledDeltaTime;
            if (sendFrameReadyEvents) frameReady?.Invoke(this, Math.Min(frame, (long)frameCount - 1));
            if (m_Time < length) return;
            m_Time = 0;
            m_Playing = m_PlayAsked = false;
            loopPointReached?.Invoke(this);
        }

        static bool IsMissingFile(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            var path = url.StartsWith("file://") ? url.Substring("file://".Length) : url.Contains("://") ? null : url;
            return path != null && !File.Exists(path);
        }

        // A player stops when its component or object is switched off (a message method of this component).
        void OnDisable() { Stop(); }
    }
}
