/// <summary>
/// Passes multi-touch down and up counts straight to the shared listener set and keeps no state.
/// </summary>
public class MultiTouchManager
{
	InputListenerSet listeners;
	public MultiTouchManager(InputListenerSet listeners)
	{
		this.listeners = listeners;
	}

	public void OnMultiTouchDown(int touchCount)
	{
		listeners.OnMultiTouchDown(touchCount);
	}
	public void OnMultiTouchUp(int touchCount)
	{
		listeners.OnMultiTouchUp(touchCount);
	}
}
