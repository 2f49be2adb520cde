// Stand-in for the Unity engine's AudioSource (UnityEngine, AudioModule): tracks what plays, plays no sound; a clip
// "plays" for its length (over the pitch) in unscaled game time, a looping clip until it is stopped.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_StartTime, m_PausedAt;
        readonly List<float> m_OneShotEnds = new List<float>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        static float Now => Time.unscaledTime;
        float Duration => clip == null ? 0f : pitch == 0 ? float.PositiveInfinity : clip.length / Math.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                m_OneShotEnds.RemoveAll(end => end <= Now);
                if (m_OneShotEnds.Count > 0) return true;
                return m_Playing && !m_Paused && clip != null && (loop || Now - m_StartTime < Duration);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_Playing = clip != null;
            m_Paused = false;
            m_StartTime = Now;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnds.Clear();
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Now;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime += Now - m_PausedAt;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShotEnds.Add(Now + (pitch == 0 ? float.PositiveInfinity : clip.length / Math.Abs(pitch)));
        }

        // A source stops when its component or object is switched off (a message method of this component).
        void OnDisable() { Stop(); }
    }
}
