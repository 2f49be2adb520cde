/*
 * Forwards the event system's pointer-down and pointer-up calls to two inspector UnityEvents,
 * ignoring the pointer data passed in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RetardedSelectableCallback : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent OnClickDown;
    public UnityEvent OnClickUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnClickDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnClickUp.Invoke();
    }
}
