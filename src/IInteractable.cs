/// <summary>
/// Marks an object the player can touch: clickables, draggables and holdables.
/// </summary>
public interface IInteractable
{
}
