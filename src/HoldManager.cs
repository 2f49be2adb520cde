/*
 * Tracks which holdables each finger is over and sends them OnTouchEnter and OnTouchExit. Each
 * move or stationary frame must call OnTouchMoveStart, then OnTouchMovedHit for every hit, then
 * OnTouchMoveEnd, because the end step exits that finger's active holdables not seen since the
 * start step.
 */
using System.Collections.Generic;

/// <summary>
/// currentHoldables is rebuilt each move frame and compared with activeHoldables to find which
/// holdables the finger left.
/// </summary>
public class HoldManager
{
	struct HoldKeyPair
	{
		public IHoldable holdable;
		public int fingerId;
		public HoldKeyPair(IHoldable holdable, int fingerId)
		{
			this.holdable = holdable;
			this.fingerId = fingerId;
		}
	}

	private InputListenerSet listeners;

	private List<IHoldable> currentHoldables = new List<IHoldable>();

	private List<HoldKeyPair> activeHoldables = new List<HoldKeyPair>();

	public HoldManager(InputListenerSet listeners)
	{
		this.listeners = listeners;
	}

	public void OnTouchDown(TouchData touchData)
	{
		listeners.OnHoldStarted(touchData);
	}
	public void OnTouchUp(TouchData touchData)
	{
		activeHoldables.ForEach(pair => pair.holdable.OnTouchExit(touchData));
		activeHoldables.Clear();
	}
	public void OnTouchDownHit(IHoldable holdable, TouchData touchData)
	{
		holdable.OnTouchEnter(touchData);
		activeHoldables.Add(new HoldKeyPair(holdable, touchData.FingerID));
	}

	public void OnTouchMoveStart(TouchData touchData)
	{
		listeners.OnHold(touchData);

		currentHoldables.Clear();
	}
	public void OnTouchMoveEnd(TouchData touchData)
	{
		// Walking backwards lets RemoveAt drop entries without skipping the next one.
		for (int i = activeHoldables.Count - 1; i >= 0; i--)
		{
			if (!currentHoldables.Contains(activeHoldables[i].holdable))
			{
				if (activeHoldables[i].fingerId == touchData.FingerID)
				{
					activeHoldables[i].holdable.OnTouchExit(touchData);
					activeHoldables.RemoveAt(i);
				}
			}
		}
	}
	public void OnTouchMovedHit(IHoldable holdable, TouchData touchData)
	{
		if (holdable != null)
		{
			currentHoldables.Add(holdable);
			// Struct equality compares both the holdable and the finger id, so one holdable under
			// two fingers yields two pairs and two OnTouchEnter calls.
			if (!activeHoldables.Contains(new HoldKeyPair(holdable, touchData.FingerID)))
			{
				holdable.OnTouchEnter(touchData);
				activeHoldables.Add(new HoldKeyPair(holdable, touchData.FingerID));
			}
		}
	}
}
