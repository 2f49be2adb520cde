/*
 * Moves its object to follow a finger across the plane at its starting depth, keeping the grabbed
 * point under the finger. Drag start measures the depth and the grab offset, and each move and the
 * stop reposition the object from those values. Start and stop also raise C# events for code
 * listeners. When destroyed, it drops its pairs from the shared drag manager.
 */
using UnityEngine;
using UnityEngine.Events;

public class Draggable : BaseInteractable, IDraggable
{
	/// <summary>
	/// Inside this class, DragEvent names this delegate, not the serializable event type.
	/// </summary>
	public delegate void DragEvent(Draggable draggable);

	public event DragEvent OnDragStarted;
	public event DragEvent OnDragStopped;

	[SerializeField]
	UnityEvent dragStart;
	[SerializeField]
	UnityEvent drag;
	[SerializeField]
	UnityEvent dragStop;

	Vector3 offset;

	public bool IsSingleTouch { get; set; }

	protected float screenZPos;

	public bool blocksRaycasts;
	public virtual bool BlocksRaycasts { get { return blocksRaycasts; } }

	protected virtual void OnDestroy()
	{
		InputManager.dragManager.ForceRemoveDraggable(this);
	}
	public virtual void OnDrag(TouchData touchData, float deltaTime)
	{
		var screenPos = Vector3Extensions.With(touchData.ScreenPosition, z: screenZPos);
		var worldPos = Camera.main.ScreenToWorldPoint(screenPos);

		transform.position = worldPos - offset;

		drag.Invoke();
	}
	public virtual void OnDragStart(TouchData touchData)
	{
		screenZPos = Camera.main.WorldToScreenPoint(new Vector3(0f, 0f, transform.position.z)).z;
		var screenPos = Vector3Extensions.With(touchData.ScreenPosition, z: screenZPos);
		var worldPos = Camera.main.ScreenToWorldPoint(screenPos);

		// This is the grab point's offset from the pivot. Subtracting it stops the object from
		// jumping, so the next line leaves it where it was.
		offset = worldPos - transform.position;

		transform.position = worldPos - offset;

		dragStart.Invoke();

		if (OnDragStarted != null)
		{
			OnDragStarted(this);
		}
	}
	public virtual void OnDragStop(TouchData touchData, float deltaTime)
	{
		var screenPos = Vector3Extensions.With(touchData.ScreenPosition, z: screenZPos);
		var worldPos = Camera.main.ScreenToWorldPoint(screenPos);

		transform.position = worldPos - offset;

		dragStop.Invoke();

		if (OnDragStopped != null)
		{
			OnDragStopped(this);
		}
	}
}
