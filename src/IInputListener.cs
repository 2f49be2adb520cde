/// <summary>
/// Marks a listener for input events; InputListenerSet sorts it by the listener interfaces it
/// implements.
/// </summary>
public interface IInputListener
{
}
