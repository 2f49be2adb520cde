/// <summary>
/// Generic receiver told when a DraggableItem of its type starts or stops hovering.
/// </summary>
public interface IDraggableItemHoverReceiver<T> where T : DraggableItem<T>
{
	void OnItemHoverEnter(DraggableItem<T> item);
	void OnItemHoverExit(DraggableItem<T> item);
}
