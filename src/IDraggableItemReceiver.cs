/// <summary>
/// Generic receiver handed a DraggableItem of its own constrained type.
/// </summary>
public interface IDraggableItemReceiver<T> where T : DraggableItem<T>
{
	void OnReceiveItem(DraggableItem<T> item);
}
