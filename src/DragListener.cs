/*
 * While enabled, this component registers with a shared listener set and forwards drag start, move
 * and stop to inspector events. These events are sent whether or not a draggable was hit and carry
 * no finger ID, so moves from several fingers arrive here interleaved.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragListener : MonoBehaviour, IDragListener
{
    public InputListenerSet listeners;

    [SerializeField]
	DragEvent onDrag;
    [SerializeField]
    DragEvent onDragStop;

    [SerializeField]
    Vector3Event onDragStart;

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

    public void OnDragStart(Vector3 screenPosition)
    {
        onDragStart.Invoke(screenPosition);
    }

    public void OnDrag(Vector3 screenPosition, float deltaTime)
    {
        onDrag.Invoke(screenPosition, deltaTime);
    }

    public void OnDragStop(Vector3 screenPosition, float deltaTime)
    {
        onDragStop.Invoke(screenPosition, deltaTime);
    }
}
