/*
 * Icon that spawns a draggable copy of a prefab when dragged. The first OnDrag creates the copy at
 * the icon's position and hands the touch to the drag manager so the copy follows it. The icon
 * stays faded until the copy's drag stops. OnDragStart and OnDragStop do nothing, because all the
 * work goes through the spawned item.
 */
using UnityEngine;

public class DraggableItemIcon : MonoBehaviour, IDraggable
{
	[SerializeField]
	bool blocksRaycasts;
	public bool BlocksRaycasts { get { return blocksRaycasts; } }

	public bool IsSingleTouch { get; set;}

	[Header("Object Links")]
	[SerializeField]
	protected Draggable prefabToSpawn;
	[SerializeField]
	[ShowIf("dragFade", true)]
	SpriteRenderer spriteRenderer;
	
	[Header("Settings")]
	[Tooltip("Makes the item icon semitransparent when dragging an item spawned from the icon")]
	[SerializeField]
	bool dragFade = true;
	[Tooltip("If the dragging of the spawned item stops and the item was NOT received by a DraggableItemReceiver, should the spawned item be destroyed automatically?")]
	[SerializeField]
	bool destroyIfNotReceived;

	/// <summary>
	/// Set while a spawned copy is being dragged, so further OnDrag calls spawn nothing until
	/// StopDragPrefab clears it.
	/// </summary>
	bool dragging;

	public void OnDrag(TouchData touchData, float deltaTime)
	{
		if (!dragging)
		{
			Draggable dragItem = Instantiate(prefabToSpawn.gameObject).GetComponent<Draggable>();
			Vector3 pos = transform.position;
			// x and y match the icon while the prefab's own depth is kept.
			pos.z = dragItem.transform.position.z;
			dragItem.transform.position = pos;
			InputManager.dragManager.ForceAddDraggable(dragItem, touchData);

			dragItem.OnDragStopped += StopDragPrefab;
			StartDragPrefab(dragItem);
		}
	}

	protected virtual void StartDragPrefab(Draggable draggable)
	{
		dragging = true;

		if(dragFade)
		{
			// spriteRenderer must be assigned whenever dragFade is on; StopDragPrefab restores
			// alpha to 1.
			spriteRenderer.color = spriteRenderer.color.WithAlpha(0.5f);
		}
	}

	protected virtual void StopDragPrefab(Draggable draggable)
	{
		dragging = false;

		if(dragFade)
		{
			spriteRenderer.color = spriteRenderer.color.WithAlpha(1f);
		}

		// Unsubscribing stops a later drag of the same spawned object from calling back into this
		// icon.
		draggable.OnDragStopped -= StopDragPrefab;

		if (destroyIfNotReceived)
		{
			Destroy(draggable.gameObject);
		}
	}

	public void OnDragStart(TouchData touchData)
	{
	}

	public void OnDragStop(TouchData touchData, float deltaTime)
	{
		
	}
}
