/*
 * While enabled, this component registers with a shared listener set and relays hold, hold start
 * and hold end to inspector events, passing only the touch's screen position. The hold manager
 * decides when each is sent.
 */
using UnityEngine;

public class HoldListener : MonoBehaviour, IHoldListener
{
    public InputListenerSet listeners;

    [SerializeField]
    Vector3Event onHold;
    [SerializeField]
    Vector3Event onHoldStarted;
    [SerializeField]
    Vector3Event onHoldEnded;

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

    public void OnHold(TouchData touchData)
    {
        onHold.Invoke(touchData.ScreenPosition);
    }

    public void OnHoldEnded(TouchData touchData)
    {
        onHoldEnded.Invoke(touchData.ScreenPosition);
    }

    public void OnHoldStarted(TouchData touchData)
    {
        onHoldStarted.Invoke(touchData.ScreenPosition);
    }
}
