/*
 * Spawns item prefabs into two rows, bottom and top, that grow leftward. SpawnItem checks and
 * instantiates a prefab. PlaceItem then measures the leftmost item of each row to choose a row and
 * a spot just left of it, reparents the item and adds it to that row's list, which the next
 * placement reads. Afterwards it refreshes the layer and eases the scroll to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Serialization;

public class ParallaxItemPlacer : MonoBehaviour
{
	[SerializeField] private ParallaxController controller;
	[SerializeField] private ParallaxLayer layer;
   [SerializeField] private Transform bottomSpawn;
	[SerializeField] private Transform topSpawn;
	[SerializeField] private Transform maxHeight;
   [SerializeField] private Transform bottomList;
   [SerializeField] private Transform topList;
   [SerializeField] private GameObject keyItem;

	[SerializeField]
	private GameObjectSet currentItemSet;
	/// <summary>
	/// Gap in world units kept between items, and above a bottom item that a top item rests on.
	/// </summary>
	private float MARGIN = 50;

   [SerializeField]
   private List<DinnerItem> bottomItems = new List<DinnerItem>();
	[SerializeField]
	private List<DinnerItem> topItems = new List<DinnerItem>();

	[SerializeField]
	private AnimationCurve scrollToLeftCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	[SerializeField]
	private float scrollToLeftTime = 1;

   /// <summary>
   /// Only a shop item data payload is handled; its whole set is spawned.
   /// </summary>
   private void ItemBought(object payload)
   {
      if(payload is DinnerShopItemData)
      {
         DinnerShopItemData data = payload as DinnerShopItemData;

         SpawnItems(data.items);
      }
   }

	/// <summary>
	/// Debug spawns: space, or any new touch while exactly four touches are down, adds one random
	/// prefab from the current set.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			SpawnItem(currentItemSet.items[UnityEngine.Random.Range(0, currentItemSet.items.Length)]);
		}

		if (Input.touchCount == 4)
		{
			if (Input.touches.Any(touch => touch.phase == TouchPhase.Began))
			{
				SpawnItem(currentItemSet.items[UnityEngine.Random.Range(0, currentItemSet.items.Length)]);
			}
		}
	}

	/// <summary>
	/// Later random spawns draw from this set; each prefab is placed against those placed before
	/// it.
	/// </summary>
	public void SpawnItems(GameObjectSet itemSet)
	{
		currentItemSet = itemSet;

		for(int i = 0; i < itemSet.items.Length; i++)
		{
			SpawnItem(itemSet.items[i]);
		}
	}

	/// <summary>
	/// Prefabs lacking a DinnerItem or a Collider are rejected before instantiating, since
	/// placement reads both.
	/// </summary>
	public void SpawnItem(GameObject item)
	{
		if (item == null)
		{
			Debug.LogError("Can't place a null GameObject");
			return;
		}

		DinnerItem Draggable = item.GetComponentInChildren<DinnerItem>();
		if (Draggable == null)
		{
			Debug.LogError("Item with name " + item.name + " MUST have a DraggableDinnerItem script attached");
			return;
		}

		Collider collider = item.GetComponentInChildren<Collider>();
		if (collider == null)
		{
			Debug.LogError("Item with name " + item.name + " MUST have a Collider attached");
			return;
		}

		GameObject newItem = Instantiate(item, transform);

		PlaceItem(newItem);
	}

	private void PlaceItem(GameObject instance)
	{
		// Stops a scroll still running, so the one started below begins from the current value.
		StopCoroutine("ScrollToLeft");

		Collider collider = instance.GetComponentInChildren<Collider>();
		WorldBounds bottomBounds;
		WorldBounds topBounds;

		GetExistingItemBounds(out bottomBounds, out topBounds);

		bool fitsOnTop;
		bool fitsOnBottom;

		float x;
		float y;

		// Room above the bottom row's leftmost item, and room below the top row's leftmost item.
		float topAvailableHeight = maxHeight.position.y - bottomBounds.top;
		float bottomAvailableHeight = topBounds.bottom - bottomSpawn.position.y;

		// The top row is chosen only while it lags, with its leftmost edge right of the bottom
		// row's. For example, bottom left -300, top left -100 and an item 80 high with 200 of room
		// above gives true.
		fitsOnTop = collider.bounds.size.y < topAvailableHeight && topBounds.left > bottomBounds.left;
      fitsOnBottom = collider.bounds.size.y < bottomAvailableHeight && bottomBounds.left > topBounds.left;

		if (fitsOnTop)
		{
         // When the top row's leftmost item starts past the bottom one's right edge, the item
         // tucks left of that edge. For example, right -150 and half width 40 give x = -150 - 40 -
         // 50 = -240.
         if(topBounds.left > bottomBounds.right)
         {
            x = bottomBounds.right - collider.bounds.extents.x - MARGIN;
         }
         else
         {
            x = topBounds.left - collider.bounds.extents.x - MARGIN;
         }

			// The item sits at the top spawn height if it fits below maxHeight and the bottom item
			// stays under that height; otherwise it sits MARGIN above the bottom item.
			if (collider.bounds.size.y < (maxHeight.position.y - topSpawn.position.y) && bottomBounds.top < topSpawn.position.y)
			{
				y = topSpawn.position.y + collider.bounds.extents.y;
			}
			else
			{
				y = bottomBounds.top + collider.bounds.extents.y + MARGIN;
			}
		}
		else if (fitsOnBottom)
		{
			x = bottomBounds.left - collider.bounds.extents.x - MARGIN;
			y = bottomSpawn.position.y + collider.bounds.extents.y;
		}
		else
		{
         // Neither row has room, so the item goes on the bottom row, left of whichever row reaches
         // further left.
         x = bottomBounds.left < topBounds.left ? bottomBounds.left : topBounds.left;
         x -= collider.bounds.extents.x;
         x -= MARGIN;
         y = bottomSpawn.position.y + collider.bounds.extents.y;
		}

      if(fitsOnTop)
      {
         instance.transform.position = new Vector3(x, y, topSpawn.position.z);
         instance.transform.parent = topList;
			topItems.Add(instance.GetComponentInChildren<DinnerItem>());
      }
      else
      {
         instance.transform.position = new Vector3(x, y, topSpawn.position.z);
         instance.transform.parent = bottomList;
			bottomItems.Add(instance.GetComponentInChildren<DinnerItem>());
      }
      
		// Applies the scroll the refreshed layer returns, then eases to 1 unless the scroll is
		// already there.
		controller.SetScroll(layer.UpdateLayerAndKeepVisualScroll(true, false));

		if(controller.scroll.x != 1)
		{
			StartCoroutine("ScrollToLeft");
		}
	}

   /// <summary>
   /// Finds the leftmost item of each row by collider left edge. Both lists need at least one item
   /// whose collider is on the DinnerItem's object or its children, or the null item below throws.
   /// </summary>
   private void GetExistingItemBounds(out WorldBounds bottomBounds, out WorldBounds topBounds)
   {
      float leftMost = 99999;
      float rightMost = 99999;

      DinnerItem leftMostItem = null;
      DinnerItem rightMostItem = null;

      foreach(DinnerItem item in bottomItems)
      {
         Collider c = item.GetComponentInChildren<Collider>();
         float x = item.transform.position.x - c.bounds.extents.x;
         if(x < leftMost)
         {
            leftMostItem = item;
            leftMost = x; 
         }
      }

      // This loop also keeps the smallest left edge, so rightMostItem ends as the top row's
      // leftmost item.
      foreach(DinnerItem item in topItems)
      {
         Collider c = item.GetComponentInChildren<Collider>();
         float x = item.transform.position.x - c.bounds.extents.x;
         if(x < rightMost)
         {
            rightMostItem = item;
            rightMost = x; 
         }
      }

      Collider leftOneCollider = leftMostItem.GetComponentInChildren<Collider>();
      bottomBounds = new WorldBounds()
                     {
                        bottom = leftOneCollider.bounds.min.y,
                        top = leftOneCollider.bounds.max.y,
                        left = leftOneCollider.bounds.min.x,
                        right = leftOneCollider.bounds.max.x,
                     };

      Collider rightOneCollider = rightMostItem.GetComponentInChildren<Collider>();
      topBounds = new WorldBounds()
                  {
                     bottom = rightOneCollider.bounds.min.y,
                     top = rightOneCollider.bounds.max.y,
                     left = rightOneCollider.bounds.min.x,
                     right = rightOneCollider.bounds.max.x,
                  };
   }

	/// <summary>
	/// Eases scroll.x to 1 over scrollToLeftTime seconds along the curve, keeping y; the final step
	/// pins x to exactly 1.
	/// </summary>
	IEnumerator ScrollToLeft()
	{
		float t = UnityEngine.Time.deltaTime / scrollToLeftTime;
		Vector2 startScroll = controller.scroll;
		while(t < 1)
		{
			controller.SetScroll(new Vector2(Mathf.Lerp(startScroll.x, 1, scrollToLeftCurve.Evaluate(t)), controller.scroll.y));
			t += UnityEngine.Time.deltaTime / scrollToLeftTime;
			yield return null;
		}

		controller.SetScroll(new Vector2(1, controller.scroll.y));
	}
}
