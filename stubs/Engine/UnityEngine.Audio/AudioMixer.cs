// Stand-in for the Unity engine's audio mixer assets (UnityEngine.Audio, AudioModule): a mixer group that a source is
// routed to and a snapshot that can be transitioned to; they mix nothing.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}
