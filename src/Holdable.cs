/*
 * Raises one inspector event when a touch enters and another when it exits. BlocksRaycasts lets it
 * stop later hits from receiving the touch.
 */
using UnityEngine;

public class Holdable : BaseInteractable, IHoldable
{
    [SerializeField]
    UnityEngine.Events.UnityEvent onHoldStarted;
    [SerializeField]
    UnityEngine.Events.UnityEvent onHoldEnded;

    public bool blocksRaycasts;
    public bool BlocksRaycasts { get { return blocksRaycasts; } }

    public void OnTouchExit(TouchData touchData)
    {
        onHoldEnded.Invoke();
    }

    public void OnTouchEnter(TouchData touchData)
    {
        onHoldStarted.Invoke();
    }

}
