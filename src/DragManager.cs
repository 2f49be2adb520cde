/*
 * Pairs draggables with the fingers that grabbed them and routes each finger's moves and release
 * to its pairs. It also broadcasts touch-down, move and release to the drag listeners. A draggable
 * can hold several pairs unless IsSingleTouch is set, in which case any further grab is ignored
 * while a pair exists. A pair ends when its finger lifts or when ForceRemoveDraggable is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragManager
{
	struct DragKeyPair
	{
		public IDraggable Draggable;
		public int FingerID;

		public DragKeyPair(IDraggable dragable, int fingerId)
		{
			this.Draggable = dragable;
			this.FingerID = fingerId;
		}
	}

	private InputListenerSet listeners;

	private List<DragKeyPair> activeDraggables = new List<DragKeyPair>();

	public DragManager(InputListenerSet listeners)
	{
		this.listeners = listeners;
	}

	public void OnTouchDown(TouchData touchData)
	{
		listeners.OnDragStart(touchData.ScreenPosition);
	}
	public void OnTouchUp(TouchData touchData, float deltaTime)
	{
		for (int i = activeDraggables.Count - 1; i >= 0; i--)
		{
			if (activeDraggables[i].FingerID == touchData.FingerID)
			{
				if (activeDraggables[i].Draggable != null)
				{
					activeDraggables[i].Draggable.OnDragStop(touchData, deltaTime);
				}
				activeDraggables.RemoveAt(i);
			}
		}

		listeners.OnDragStop(touchData.ScreenPosition, deltaTime);
	}

	public void OnTouchDownHit(IDraggable draggable, TouchData touchData)
	{
		// The single-touch check scans pairs for all fingers, so a second finger cannot take over
		// while the first is still dragging. The draggable passed in must not be null.
		if (draggable.IsSingleTouch)
		{
			foreach (var activeDragKey in activeDraggables)
			{
				if (activeDragKey.Draggable == draggable)
					return;
			}
		}

		draggable.OnDragStart(touchData);

		activeDraggables.Add(new DragKeyPair(draggable, touchData.FingerID));
	}

	public void ForceAddDraggable(IDraggable draggable, TouchData touchData)
	{
		OnTouchDownHit(draggable, touchData);
	}
	/// <summary>
	/// Removes every pairing of the draggable and sends no OnDragStop.
	/// </summary>
	public void ForceRemoveDraggable(IDraggable draggable)
	{
		// IndexOf looks for the first pair equal to the first match, which is that same match, or
		// the result is -1 when no pair holds this draggable.
		int index = activeDraggables.Exists(d => d.Draggable == draggable) ? activeDraggables.IndexOf(activeDraggables.First(d => d.Draggable == draggable)) : -1;

		while (index != -1)
		{
			activeDraggables.RemoveAt(index);
			index = activeDraggables.FindIndex(d => d.Draggable == draggable);
		}
	}

	public void OnTouchMoved(TouchData touchData, float deltaTime)
	{
		// Listeners hear every move; only pairs owned by this finger move their draggable.
		listeners.OnDrag(touchData.ScreenPosition, deltaTime);

		for (int i = activeDraggables.Count - 1; i >= 0; i--)
		{
			var pairItem = activeDraggables[i];
			if (pairItem.FingerID == touchData.FingerID)
			{
				pairItem.Draggable.OnDrag(touchData, deltaTime);
			}
		}
	}
}
