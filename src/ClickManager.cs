/*
 * Tracks which clickable each finger pressed and decides whether the release counts as a click. A
 * touch-down hit records where the finger started and pairs the finger with the clickable. Moving
 * too far from that start drops the pair, and a touch-up hit on a clickable that is still paired
 * raises OnClicked. Pairs are matched by default struct equality on both fields. Touch-up hits
 * must be reported before OnTouchUp; OnTouchUp sends click-up to any leftover pairs for that
 * finger and clears them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClickManager
{
	struct ClickKeyPair
	{
		public IClickable clickable;
		public int fingerId;

		public ClickKeyPair(IClickable clickable, int fingerId)
		{
			this.clickable = clickable;
			this.fingerId = fingerId;
		}
	}

	private const float DRAG_PERCENTAGE = 0.0333f;
	private float maxScreenMoveDist;

	private List<ClickKeyPair> activeClickables = new List<ClickKeyPair>();

	private Dictionary<int, Vector3> clickStartPositions = new Dictionary<int, Vector3>();

	private InputListenerSet listeners;

	public ClickManager(InputListenerSet listeners)
	{
		this.listeners = listeners;

		// The limit is about 3.33% of the screen diagonal and is read only once, here. On a
		// 1920x1080 screen the diagonal is about 2203 pixels, so the limit is about 73 pixels.
		maxScreenMoveDist = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) * DRAG_PERCENTAGE;
	}

	public void OnTouchDown(TouchData touchData)
	{
		listeners.OnClickDown(touchData);
	}
	public void OnTouchUp(TouchData touchData)
	{
		listeners.OnClickUp(touchData);

		// The loop runs in reverse so RemoveAt does not skip the next entry, since one finger can
		// hold several pairs.
		for (int i = activeClickables.Count - 1; i >= 0; i--)
		{
			if (activeClickables[i].fingerId == touchData.FingerID)
			{
				activeClickables[i].clickable.OnClickUp(touchData);
				activeClickables.RemoveAt(i);
			}
		}
	}

	public void OnTouchMoved(TouchData touchData)
	{
		if (clickStartPositions.ContainsKey(touchData.FingerID) &&
			Vector3.Distance(touchData.ScreenPosition, clickStartPositions[touchData.FingerID]) > maxScreenMoveDist)
		{
			clickStartPositions.Remove(touchData.FingerID);
			for (int i = activeClickables.Count - 1; i >= 0; i--)
			{
				if (activeClickables[i].fingerId == touchData.FingerID)
				{
					activeClickables[i].clickable.OnClickUp(touchData);
					activeClickables.RemoveAt(i);
				}
			}
		}
	}
	public void OnTouchDownHit(IClickable clickable, TouchData touchData)
	{
		clickStartPositions[touchData.FingerID] = touchData.ScreenPosition;

		if (clickable != null)
		{
			clickable.OnClickDown(touchData);
			activeClickables.Add(new ClickKeyPair(clickable, touchData.FingerID));
		}
	}
	public void OnTouchUpHit(IClickable clickable, TouchData touchData)
	{
		clickStartPositions.Remove(touchData.FingerID);

		if (clickable != null)
		{
			clickable.OnClickUp(touchData);
			if (activeClickables.Contains(new ClickKeyPair(clickable, touchData.FingerID)))
			{
				clickable.OnClicked(touchData);
				activeClickables.Remove(new ClickKeyPair(clickable, touchData.FingerID));
			}
		}
	}
}
