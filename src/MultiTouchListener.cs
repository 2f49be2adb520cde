/*
 * While enabled, this component registers with a shared listener set and relays to inspector
 * events the touch count of frames where a touch began or ended.
 */
using UnityEngine;

public class MultiTouchListener : MonoBehaviour, IMultiTouchListener
{
	public InputListenerSet listeners;

	[SerializeField]
	IntEvent onTouchDown;
	[SerializeField]
	IntEvent onTouchUp;

	void OnEnable()
	{
		AddListener();
	}

	void OnDisable()
	{
		RemoveListener();
	}

	public void AddListener()
	{
		listeners.AddListener(this);
	}

	public void RemoveListener()
	{
		listeners.RemoveListener(this);
	}

	public void OnMultiTouchDown(int touchCount)
	{
		onTouchDown.Invoke(touchCount);
	}

	public void OnMultiTouchUp(int touchCount)
	{
		onTouchUp.Invoke(touchCount);
	}
}
