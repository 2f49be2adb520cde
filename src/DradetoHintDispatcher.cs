using System.Collections;
using MidaVel.Plugin.Backend;
using UnityEngine;
using static MidaVel.Plugin.Backend.Notifications;

/// <summary>
/// This component is responsible for handling a direct hints given by game scenes.
///
/// <para>Each game scene that wishes to play a sound clip from Dradeto can do so by dispatching a notification of type 'DradetoWidget.DradetoHintRequest'.</para>
/// </summary>
public class DradetoHintDispatcher : MonoBehaviour
{
    /// <summary>
    /// Declared but not read in this component.
    /// </summary>
    private const string VO_BUS_VOLUME_KEY = "Volume";

    [SerializeField] private Animator dradetoAnimator;
    [SerializeField] private SoundEvent hintEvent;

    private readonly int DRADETO_TALK_HASH = Animator.StringToHash("Talking");

    private bool talking;

    /// <summary>
    /// Registration follows enable state so disabled objects do not receive hint requests.
    /// </summary>
    private void OnEnable()
    {
        Instance.Register("DradetoWidget.DradetoHintRequest", PlayHint);
    }

    private void OnDisable()
    {
        Instance.Unregister("DradetoWidget.DradetoHintRequest", PlayHint);
    }

    /// <summary>
    /// This is the event callback for the notification sent out by other game scenes.
    ///
    /// <para>Since it's a direct notification sent to Dradeto, there is no need to send an event name along.</para>
    /// </summary>
    /// <param name="payload">The message payload. Can be read by game scenes</param>
    public void PlayHint(object payload)
    {
        // HintDone is the completion callback that ends the talk animation.
        hintEvent.Post(HintDone);
        // Each request starts another coroutine; a single shared flag ends all of them when one
        // hint finishes.
        StartCoroutine(TalkRoutine());
    }

    private void HintDone()
    {
        talking = false;
    }

    private IEnumerator TalkRoutine()
    {
        talking = true;
        dradetoAnimator.SetBool(DRADETO_TALK_HASH, true);
        // Keeps the talking animation on until the sound reports it is done; if the callback never
        // comes the animation stays on.
        yield return new WaitUntil(() => !talking);
        dradetoAnimator.SetBool(DRADETO_TALK_HASH, false);
    }
}
