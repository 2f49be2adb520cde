/// <summary>
/// Hold target contract: a raycast-blocking flag plus touch enter and exit callbacks.
/// </summary>
public interface IHoldable
{
    bool BlocksRaycasts { get; }
    void OnTouchEnter(TouchData touchData);
    void OnTouchExit(TouchData touchData);
}
