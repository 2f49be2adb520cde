/*
 * Sound event asset: posting it checks its condition group, then hands its action group a
 * parameter struct holding the event, its mixer group, cutoff type and any callback. ForcePlay
 * skips the conditions, Stop halts the actions, which also calls any stored callback, and the ID
 * is the asset name.
 */
using GameTemplate.Sound;
using System;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "New Sound Event", menuName = "Sound/Sound Event")]
public class SoundEvent : ScriptableObject, IScriptableObjectWithID
{
    public AudioMixerGroup AudioMixerGroup;

    public SoundEventPerformParameters.CutoffType CutoffType = SoundEventPerformParameters.CutoffType.CancelCurrent;

    public SoundActionGroup ActionGroup = new SoundActionGroup();

    public SoundConditionGroup ConditionGroup = new SoundConditionGroup();

    public SoundTriggerGroup TriggerGroup = new SoundTriggerGroup();

    public string ID
    {
        get
        {
            return this.name;
        }
    }

    public static SoundEvent Create()
    {
        SoundEvent se = ScriptableObject.CreateInstance<SoundEvent>();

        return se;
    }

    private void DoPost(params object[] parameters)
    {
        // A missing condition group doesn't block play.
        if (ConditionGroup != null && !ConditionGroup.AllConditionsSatisfied())
        {
            return;
        }

        Execute(ConstructPerformParams(parameters));
    }

    public void Post()
    {
        DoPost();
    }

    /// <summary>
    /// A call with no arguments binds to the parameterless Post, so this one runs only when a
    /// callback argument, even null, is given.
    /// </summary>
    public void Post(System.Action callback = null)
    {
        DoPost(callback);
    }

    public void ForcePlay()
    {
        Execute(ConstructPerformParams());
    }

    public void Stop()
    {
        ActionGroup.StopAllActions();
    }

    private void Execute(SoundEventPerformParameters prms)
    {
        ActionGroup.ExecuteActions(prms);
    }

    private SoundEventPerformParameters ConstructPerformParams(params object[] parameters)
    {
        SoundEventPerformParameters prms = new SoundEventPerformParameters { Event = this, AudioMixerGroup = AudioMixerGroup, Cutoff = CutoffType };

        if (parameters != null)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                var param = parameters[i];
                // Only an Action becomes the callback: other delegate types give null, and a later
                // Action replaces an earlier one.
                if (param is Delegate)
                {
                    prms.Callback = param as Action;
                }
            }
        }

        return prms;
    }
}
