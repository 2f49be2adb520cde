/*
 * Runs a sound event's actions together and calls its callback after every action implementing
 * IAudioClipPlayer has raised OnDone. ExecuteActions stores the parameters and starts a coroutine
 * that executes each non-null action while counting clip players down as they finish.
 * StopAllActions halts that coroutine and every action, then calls the stored callback itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace GameTemplate.Sound
{
    [Serializable]
    public class SoundActionGroup
    {
        public List<SoundAction> Actions = new List<SoundAction>();

        Coroutine actionsRoutine;

        /// <summary>
        /// Nullable so StopAllActions can tell whether a run with a possible callback has been
        /// started.
        /// </summary>
        SoundEventPerformParameters? prms;

        AudioMixerGroup mixer;

        public SoundActionGroup()
        {

        }

        public void SetMixer(AudioMixerGroup audioMixer)
        {
            mixer = audioMixer;
        }

        public void ExecuteActions(SoundEventPerformParameters data)
        {
            prms = data;
            actionsRoutine = CoroutineRunner.Run(ExecuteActionsRoutine(data));
        }

        // role of coroutine: wait till all actions are done, and only then invoke callback
        private IEnumerator ExecuteActionsRoutine(SoundEventPerformParameters data)
        {
            int audioPlayerCount = 0;
            foreach (SoundAction action in Actions)
            {
                if (action != null)
                {
                    if (action is IAudioClipPlayer)
                    {
                        audioPlayerCount++;
                        IAudioClipPlayer cp = action as IAudioClipPlayer;
                        cp.OnDone += new SoundActionEvent(() =>
                        {
                            audioPlayerCount--;
                        });
                    }

                    action.Execute(data);
                }
            }

            // Actions that aren't clip players aren't waited for; with none in the list the count
            // is 0 and the wait passes immediately.
            yield return new WaitUntil(() => audioPlayerCount <= 0);

            if (data.Callback != null)
            {
                data.Callback();
            }
        }

        public void StopAllActions()
        {
            if (actionsRoutine != null)
            {
                Singleton<CoroutineRunner>.Instance.StopCoroutine(actionsRoutine);
            }

            Actions.ForEach(action => action.Stop());

            // call the callback, because the event was not actually finished
            if (prms != null && prms.Value.Callback != null)
            {
                prms.Value.Callback();
                // Cleared so a second stop doesn't call the same callback again.
                prms = null;
            }
        }

        
    }
}
