/*
 * Base for draggable items that can be dropped onto receivers. Trigger callbacks track which
 * receiver and hover receiver the item is over and send hover enter and exit. On drop, OnDragStop
 * checks the overlapping colliders again and hands the item to the first receiver it finds. T is
 * the concrete item type, so receivers only see items of that type.
 */
using UnityEngine;

public abstract class DraggableItem<T> : Draggable where T : DraggableItem<T>
{
	protected IDraggableItemReceiver<T> hoveredItemReceiver;
	protected IDraggableItemHoverReceiver<T> hoveredHoverReceiver;

	public override void OnDragStop(TouchData touchData, float deltaTime)
	{
		base.OnDragStop(touchData, deltaTime);

		// The drop target is found again from the current overlaps rather than taken from the
		// trigger-tracked value, and it stays null if nothing overlaps.
		hoveredItemReceiver = null;

		Collider2D collider = GetComponent<Collider2D>();
		ContactFilter2D filter = new ContactFilter2D();
		filter = filter.NoFilter();

		// At most 50 overlaps are checked; results fill the array from the start, so the first
		// null slot ends the list.
		Collider2D[] overlap = new Collider2D[50];

		if (Physics2D.OverlapCollider(collider, filter, overlap) > 0)
		{
			for (int i = 0; i < overlap.Length; i++)
			{
				if (overlap[i] == null)
				{
					break;
				}
				IDraggableItemReceiver<T> itemReceiver = overlap[i].GetComponent<IDraggableItemReceiver<T>>();
				if (itemReceiver != null)
				{
					// The first overlapping collider with a receiver wins; subclasses read this
					// field after base.OnDragStop to learn whether the drop landed.
					hoveredItemReceiver = itemReceiver;
					break;
				}
			}
		}
		
		if (hoveredItemReceiver != null)
		{
			hoveredItemReceiver.OnReceiveItem(this);
		}
	}

	/// <summary>
	/// The 3D trigger handlers keep the previous receivers when the entered collider has none.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		hoveredItemReceiver = other.gameObject.GetComponent<IDraggableItemReceiver<T>>() ?? hoveredItemReceiver;
		hoveredHoverReceiver = other.gameObject.GetComponent<IDraggableItemHoverReceiver<T>>() ?? hoveredHoverReceiver;
		
		if(hoveredHoverReceiver != null)
		{
			hoveredHoverReceiver.OnItemHoverEnter(this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		hoveredItemReceiver = other.gameObject.GetComponent<IDraggableItemReceiver<T>>() == hoveredItemReceiver ? null : hoveredItemReceiver;
		hoveredHoverReceiver = other.gameObject.GetComponent<IDraggableItemHoverReceiver<T>>() == hoveredHoverReceiver ? null : hoveredHoverReceiver;

		if(hoveredHoverReceiver != null)
		{
			hoveredHoverReceiver.OnItemHoverExit(this);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		var newItemReceiver = other.gameObject.GetComponent<IDraggableItemReceiver<T>>();
		var newHoverReceiver = other.gameObject.GetComponent<IDraggableItemHoverReceiver<T>>();
		// Moving straight from one hover receiver into another sends the old one an exit first, so
		// only one receiver shows the hover state; entering a collider that has no hover receiver
		// keeps the current one.
		if(hoveredHoverReceiver != null && newHoverReceiver != null && hoveredHoverReceiver != newHoverReceiver)
		{
			hoveredHoverReceiver.OnItemHoverExit(this);
		}
		hoveredHoverReceiver = newHoverReceiver ?? hoveredHoverReceiver;
		hoveredItemReceiver = newItemReceiver ?? hoveredItemReceiver;

		if (hoveredHoverReceiver != null)
		{
			hoveredHoverReceiver.OnItemHoverEnter(this);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		var newItemReceiver = other.gameObject.GetComponent<IDraggableItemReceiver<T>>();
		var newHoverReceiver = other.gameObject.GetComponent<IDraggableItemHoverReceiver<T>>();
		
		// An exit is sent only when leaving the hovered receiver, and each tracked field is
		// cleared only if it matches the collider being left.
		if (hoveredHoverReceiver != null && hoveredHoverReceiver == newHoverReceiver)
		{
			hoveredHoverReceiver.OnItemHoverExit(this);
		}
		hoveredItemReceiver = newItemReceiver == hoveredItemReceiver ? null : hoveredItemReceiver;
		hoveredHoverReceiver = newHoverReceiver == hoveredHoverReceiver ? null : hoveredHoverReceiver;
	}
}
