/*
 * Plays a list of SoundData either back to back or one entry per call, and raises OnDone when that
 * play ends so a SoundActionGroup can wait on it. In Sequential mode a coroutine plays each entry
 * at its own volume, waits while its source plays and then Delay seconds, and raises OnDone after
 * the last one. In Stepped mode each Execute plays the next entry at volume 1 and raises OnDone
 * once it stops. Stop halts the sequential source and the latest pending routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameTemplate.Sound
{
    public class PlaySoundSequenceAction : SoundAction, IAudioClipPlayer
    {
        public enum SequenceMode
        {
            Sequential, Stepped
        }

        public SequenceMode Mode;

        public List<SoundData> Sequence = new List<SoundData>();

        public float Delay;

        public event SoundActionEvent OnDone;

        private int playCount;

        private Coroutine sequenceRoutine;

        private AudioSource currentActiveSource;

        public override void Execute(SoundEventPerformParameters data)
        {
            switch (Mode)
            {
                case SequenceMode.Sequential:
                    sequenceRoutine = CoroutineRunner.Run(SequenceRoutine(data));
                    break;
                case SequenceMode.Stepped:
                    // Example: with three entries, successive calls play 0, 1, 2, 0; an empty
                    // Sequence makes the modulo divide by zero.
                    int index = playCount % Sequence.Count;
                    var source = SoundManager.Instance.PlaySound(Sequence[index], 1f, null, data);
                    // The step is done when its sound ends, or at once when nothing plays.
                    sequenceRoutine = CoroutineRunner.ExecuteWhen(() => OnDone?.Invoke(), () => source == null || !source.isPlaying);
                    break;
            }

            playCount++;
        }

        public override void Stop()
        {
            if (currentActiveSource != null && currentActiveSource.isPlaying)
            {
                currentActiveSource.Stop();
            }

            if (sequenceRoutine != null)
            {
                CoroutineRunner.Stop(sequenceRoutine);
            }
        }

        private IEnumerator SequenceRoutine(SoundEventPerformParameters data)
        {

            for (int i = 0; i < Sequence.Count; i++)
            {
                SoundData currentSound = Sequence[i];
                currentActiveSource = SoundManager.Instance.PlaySound(currentSound, currentSound.volume, null, data);
                while (currentActiveSource != null && currentActiveSource.isPlaying)
                {
                    yield return null;
                }

                yield return new WaitForSeconds(Delay);
            }

            // A stopped sequence never gets here, so it doesn't raise OnDone.
            if (OnDone != null)
            {
                OnDone.Invoke();
            }
        }
    }
}
