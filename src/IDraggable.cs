/// <summary>
/// Draggable interactable contract: declares single-touch and raycast-blocking flags, then receives
/// start, drag and stop touch data.
/// </summary>
public interface IDraggable : IInteractable
{
    bool IsSingleTouch { get; }
    bool BlocksRaycasts { get; }

    void OnDragStart(TouchData touchData);
    void OnDrag(TouchData touchData, float deltaTime);
    void OnDragStop(TouchData touchData, float deltaTime);
}
