/*
 * While enabled, this component registers with a shared listener set and passes every click down
 * and up, whether or not anything was hit, to inspector events as the full touch data.
 */
using UnityEngine;

public class ClickListener : MonoBehaviour, IClickListener
{
    public InputListenerSet listeners;

    public TouchDataEvent onClickDown;
    public TouchDataEvent onClickUp;

    void OnEnable()
    {
        AddListener();
    }

    void OnDisable()
    {
        RemoveListener();
    }

    public void AddListener()
    {
        listeners.AddListener(this);
    }

    public void RemoveListener()
    {
        listeners.RemoveListener(this);
    }

    public void OnClickDown(TouchData touchData)
    {
        onClickDown.Invoke(touchData);
    }

    public void OnClickUp(TouchData touchData)
    {
        onClickUp.Invoke(touchData);
    }
}
