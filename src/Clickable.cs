/*
 * Component that raises inspector events for press, release and a completed click. It ignores the
 * touch data; the click manager decides when each event is sent.
 */
using UnityEngine;

public class Clickable : BaseInteractable, IClickable
{
    [SerializeField]
    UnityEngine.Events.UnityEvent clickDown;
    [SerializeField]
    UnityEngine.Events.UnityEvent clickUp;

    [SerializeField]
    UnityEngine.Events.UnityEvent click;

    public void OnClickDown(TouchData touchData)
    {
        clickDown.Invoke();
    }
    public void OnClickUp(TouchData touchData)
    {
        clickUp.Invoke();
    }

    public void OnClicked(TouchData touchData)
    {
        click.Invoke();
    }
}
