/*
 * Clickable that forwards click down, click up and full click to UnityEvents, ignoring any touch
 * that is over UI.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Events;

public class WorldmapMinigameButton : MonoBehaviour, IClickable
{
    public MiniGameIdentity MinigameIdentity;

    public UnityEvent ClickDown;
    public UnityEvent ClickUp;
    public UnityEvent Click;

    public void OnClickDown(TouchData touchData)
    {
        if (!touchData.IsOverUI)
        {
            ClickDown.Invoke();
        }
    }

    public void OnClicked(TouchData touchData)
    {
        if (!touchData.IsOverUI)
        {
            Click.Invoke();
        }
    }

    public void OnClickUp(TouchData touchData)
    {
        if (!touchData.IsOverUI)
        {
            ClickUp.Invoke();
        }
    }
}
