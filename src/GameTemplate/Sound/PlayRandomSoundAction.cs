/*
 * Plays one randomly chosen entry through SoundManager with the caller's perform parameters, then
 * a coroutine watches the returned source and raises OnDone once the sound has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameTemplate.Sound
{
    [System.Serializable]
    public class PlayRandomSoundAction : SoundAction, IAudioClipPlayer
    {
        public List<SoundData> AudioClips = new List<SoundData>();
        Coroutine randomSoundRoutine;

        public override event SoundActionEvent OnDone;
        
        public override void Execute(SoundEventPerformParameters data)
        {
            var idx = GetRandomIdx();
            var sound = AudioClips[idx];
            // Returns null when the cutoff ignores it or sound is muted; it is then done at once.
            var source = SoundManager.Instance.PlaySound(sound, sound.volume, performData: data);
            randomSoundRoutine = CoroutineRunner.Run(WaitForAudio(source, sound));
        }

        public override void Stop()
        {
            // Halts only the watcher, so the sound keeps playing and OnDone is not raised.
            CoroutineRunner.Stop(randomSoundRoutine);
        }

        private int GetRandomIdx()
        {
            return Random.Range(0, AudioClips.Count);
        }

        IEnumerator WaitForAudio(AudioSource source, SoundData data)
        {
            // The clip check also ends the wait if the source was stopped and reused for a
            // different clip between two frames.
            if (source != null)
            {
                while (source.isPlaying && source.clip == data.audio) yield return null;
            }
            if (OnDone != null) OnDone.Invoke();
        }
    }
}
