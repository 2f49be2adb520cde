/*
 * Plays one configured sound through SoundManager and raises OnDone when it ends; Execute starts
 * the clip and a coroutine that polls the returned source every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameTemplate.Sound
{
    [System.Serializable]
    public class PlaySoundAction : SoundAction, IAudioClipPlayer
    {
        public SoundData SoundData;
        /// <summary>
        /// Holds only the latest Execute's wait; calling Execute again overwrites it without
        /// stopping the earlier one.
        /// </summary>
        Coroutine soundRoutine;
        public override event SoundActionEvent OnDone;

        public override void Execute(SoundEventPerformParameters data)
        {
            // A null source (ignored or muted) is done at once.
            var source = SoundManager.Instance.PlaySound(SoundData, SoundData.volume, performData: data);
            soundRoutine = CoroutineRunner.Run(WaitForAudio(source));
        }

        public override void Stop()
        {
            // Only stops the wait; the clip itself keeps playing.
            CoroutineRunner.Stop(soundRoutine);
        }

        IEnumerator WaitForAudio(AudioSource source)
        {
            // The wait also ends if the pooled source is handed a different clip.
            if (source != null)
            {
                while (source.isPlaying && source.clip == SoundData.audio) yield return null;
            }
            if (OnDone != null) OnDone.Invoke();
        }

    }
}
