/*
 * Turns drag callbacks from the drag manager into inspector events that carry the touch's screen
 * position, plus delta time for moves and stops. It does not move anything itself, and
 * IsSingleTouch stays false unless code sets it.
 */
using UnityEngine;

public class BaseDraggable : MonoBehaviour, IDraggable
{
    public Vector3Event onDragStart;
    public DragEvent onDrag;
    public DragEvent onDragStop;

    public bool IsSingleTouch { get; set; }

    public bool blocksRaycasts;
    public bool BlocksRaycasts { get { return blocksRaycasts; } }

    public void OnDrag(TouchData touchData, float deltaTime)
    {
        onDrag.Invoke(touchData.ScreenPosition, deltaTime);
    }

    public void OnDragStart(TouchData touchData)
    {
        onDragStart.Invoke(touchData.ScreenPosition);
    }

    public void OnDragStop(TouchData touchData, float deltaTime)
    {
        onDragStop.Invoke(touchData.ScreenPosition, deltaTime);
    }

}
