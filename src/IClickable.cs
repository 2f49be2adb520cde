/// <summary>
/// Interactable contract receiving touch data on click down, click up and a full click.
/// </summary>
public interface IClickable : IInteractable
{
    void OnClickDown(TouchData touchData);
    void OnClickUp(TouchData touchData);
    void OnClicked(TouchData touchData);
}
