// Stand-in for the Unity engine's legacy Animation component (UnityEngine, AnimationModule): named clip states that
// "play" for their clip's length in game time (scaled by the state's speed) and sample nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationClip m_Clip;

        public bool playAutomatically { get; set; } = true;

        /// <summary>The default clip; setting it also gives it a state of its name.</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState { name = newName, clip = clip });
        }

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool isPlaying => m_States.Any(s => s.enabled);

        public bool Play() => m_Clip != null && Play(m_Clip.name);
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) return false;
            foreach (var s in m_States) if (s != state) s.enabled = false;
            if (state.time >= state.length) state.time = 0;
            state.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (var s in m_States) { s.enabled = false; s.time = 0; }
        }

        public void Sample() { }

        // The frame loop's update (a message method of this component): playing states run on and stop at their end.
        void Update()
        {
            foreach (var s in m_States.Where(s => s.enabled).ToList())
            {
                s.time += Time.deltaTime * s.speed;
                if (s.time >= s.length || s.time < 0) { s.enabled = false; s.time = 0; }
            }
        }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length => clip != null ? clip.length : AnimationClip.BlankLength;
    }
}
