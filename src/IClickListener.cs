/// <summary>
/// Input listener contract: add and remove itself, and receive click-down and click-up touch data.
/// </summary>
public interface IClickListener : IInputListener
{
    void AddListener();
    void RemoveListener();
    void OnClickDown(TouchData touchData);
    void OnClickUp(TouchData touchData);
}
