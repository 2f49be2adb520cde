/*
 * Grows a scaffold decoration up the tower. When a wall space is accepted, it places a first
 * Scaffold piece at the space's bottom. Then, on tower block notifications, every few blocks it
 * rolls against a curve either to stack another piece on top of the last one or to cap it off.
 * While a scaffold is being built, CanDecorate refuses new ones, and after capping it refuses two
 * more calls. HorizontalDecorationLayout spreads a row of sprite or collider items evenly across a
 * width.
 */
using MidaVel.Plugin.Backend;
using MidaVel.GameTemplate.Probablity;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalneLia.TowerBuildingGame.Decoration
{
	public class ScaffoldTemplate : DecorationTemplate
	{
		[SerializeField] float minWallWidth = 1.75f;
		[SerializeField] float minMidPiecesWidth = 1.75f;
		[SerializeField] ProbabilityCurve scaffoldContinuesBuildProbability;
		
		[SerializeField] Scaffold scaffoldPrefab;
		[SerializeField] BushDecorator scaffoldDecorator;

		Bounds top;
		Scaffold currentScaffold;                  
		Transform parent;                          
		int blockCount;                            
		/// <summary>
		/// Cooldown counter. OnNewBlockPlaced sets it to -2 when a scaffold is capped.
		/// </summary>
		int waitUntilZero;

		private void OnEnable()
		{
			Notifications.Instance.Register("NewBlockPlacedOnTower", OnNewBlockPlaced);
		}

		private void OnDisable()
        {
			Notifications.Instance.Unregister("NewBlockPlacedOnTower", OnNewBlockPlaced);
		}

		private void Start()
		{
			// All scaffold pieces are parented under this object, which is created at runtime.
			parent = new GameObject("scaffold parrent").transform;	
			scaffoldContinuesBuildProbability.Initialize();			
		}

		public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders)
		{
			// The post-increment lets a value of -2 refuse two calls, at -2 and -1. After that the
			// check passes, but the counter keeps increasing on every call.
			if (waitUntilZero++ < 0)
            {
				return false;
            }
			if (currentScaffold != null)
			{
				return false;
			}
			if (wallspace.size.x < minWallWidth)
			{
				return false;
			}			

			return true;			
		}

		public override void Populate(Bounds space)
		{			
			// The continue-probability is counted per extension attempt of this scaffold, so it
			// restarts for each new scaffold.
			scaffoldContinuesBuildProbability.SetTick(0);			
			blockCount = 0;
						
			currentScaffold = DecorationController.Instance.Instantiate(scaffoldPrefab, parent, false);
			// center minus the y extent is the bottom-center of the space, so the piece stands on
			// the space's floor.
			currentScaffold.transform.position = space.center + Vector3.down * space.extents.y;
			currentScaffold.SetupPieces(space, space.size.x > minMidPiecesWidth);			
			currentScaffold.Decorate(scaffoldDecorator);
			top = currentScaffold.GetTopBounds();
		}

		void OnNewBlockPlaced(object payload)
        {			
			// The counter advances even when no scaffold is active, but Populate resets it to 0.
			blockCount++;
			if (currentScaffold == null)
				return;

			// The first check comes on the third block after Populate. Resetting to 1 means every
			// later check comes two blocks after the previous one.
			if (blockCount == 3)
			{
				blockCount = 1;
				float buildProbability = scaffoldContinuesBuildProbability.GetProbability();
				bool extendBuilding = UnityEngine.Random.value < buildProbability;
				// The payload is assumed to be a BuildingBlock. Any other type throws on this
				// cast.
				BuildingBlock block = (BuildingBlock)payload;
				Bounds lastPlacedBlock = block.GetBounds();

				// A block narrower than the minimum wall width always ends the scaffold, whatever
				// the roll.
				if (lastPlacedBlock.size.x < minWallWidth)
				{
					extendBuilding = false;
				}

				if (extendBuilding)
				{					
					currentScaffold = DecorationController.Instance.Instantiate(scaffoldPrefab, parent, false);
					// The new piece sits on the saved top of the previous one; top is read again
					// once the piece is sized, so the next extension stacks on this piece.
					currentScaffold.transform.position = top.center;					
					currentScaffold.SetupPieces(lastPlacedBlock, lastPlacedBlock.size.x > minMidPiecesWidth);
					top = currentScaffold.GetTopBounds();
					currentScaffold.Decorate(scaffoldDecorator);
				}
				else
				{
					// Capping clears currentScaffold, so later notifications return early and
					// CanDecorate can accept a new scaffold once the cooldown runs out.
					currentScaffold.DecorateTop(scaffoldDecorator);
					currentScaffold = null;
					waitUntilZero = -2;
				}
			}
		}
	}

	public static class Extentions
	{
		/// <summary>
		/// True when every bit set in other is also set in theme. An other with no bits set always
		/// matches.
		/// </summary>
		public static bool Contains(this Themes theme, Themes other) => (theme & other) == other;
    }

	public class HorizontalDecorationLayout : MonoBehaviour
	{
		public struct Item
		{
			public Transform transform;
			public Bounds bounds;
		}

		[SerializeField]
		BoxCollider2D collider;

		[SerializeField] BoxCollider2D[] itemsWithColliders;
		[SerializeField] SpriteRenderer[] itemsWithRenderer;
		public float minItemBorder;
		public float maxItemBorder = 10f;
		public int minimumItems;

		[ContextMenu("Do Layout")]
		public bool DoLayout()
		{
			return DoLayout(collider.bounds);
		}

		/// <summary>
		/// The collider items take precedence over the renderer items. All items are reactivated
		/// first because the layout pass deactivates those that did not fit in an earlier run.
		/// </summary>
		public bool DoLayout(Bounds space)
		{			
			if (itemsWithColliders != null && itemsWithColliders.Length > 0)
			{
				foreach (var item in itemsWithColliders)
				{
					item.gameObject.SetActive(true);
				}
				return LayoutDecorations(space, itemsWithColliders.Select(o => new Item(){transform = o.transform, bounds = o.bounds}));
			}
			else if (itemsWithRenderer != null && itemsWithRenderer.Length > 0)
			{
				foreach (var item in itemsWithRenderer)
				{
					item.gameObject.SetActive(true);
				}
				return LayoutDecorations(space, itemsWithRenderer.Select(o => new Item(){transform = o.transform, bounds = o.bounds}));
            }

			return false;
		}

		private bool LayoutDecorations(Bounds space, IEnumerable<Item> items)
		{
			float maxWidth = space.size.x;
			float minPosition = space.size.x * -0.5f;
			
			// The sequence is rebuilt from the fields using the same precedence as DoLayout.
			items = (itemsWithColliders != null && itemsWithColliders.Any() ? 
				itemsWithColliders.Select(o => new Item(){transform = o.transform, bounds = o.bounds}) 
				: itemsWithRenderer.Select(o => new Item() { transform = o.transform, bounds = o.bounds }));

			int count = 0;
			float width = 0;
			float cap = minItemBorder;
			// cap sums the item widths plus a border before, between and after them. It keeps
			// growing for rejected items too, so once one item does not fit, every later item is
			// rejected, and the accepted items form a prefix.
			foreach (var item in items)
			{
				float itemWidth = item.bounds.size.x;
				cap += itemWidth + minItemBorder;
								
				if (cap < maxWidth)
				{
					width += itemWidth;
					count++;
				}
				else
				{
					item.transform.gameObject.SetActive(false);
					continue;
				}
			}


			if (count < minimumItems)
				return false;							

			// The accepted prefix is sorted by current left edge, so items keep their
			// left-to-right order.
			var itemsLayout = items.Take(count).OrderBy(item => item.bounds.min.x);

			// Example: a width of 10 with items of width 2 and 3 and maxItemBorder 1 gives a gap
			// of min(5/3, 1) = 1 and a residue of (10-5-3)/2 = 1. The items are then centered at
			// -2 and 1.5, with one unit of margin outside each outer gap.
			float gap = (maxWidth - width) / (count + 1);
			gap = Mathf.Min(gap, maxItemBorder);
			float residue = (maxWidth - width - gap * (count + 1)) * 0.5f;

			// Local x starts at minus half the space width, so the space is treated as centered on
			// this transform's origin.
			Vector3 position = new Vector3(minPosition + gap + residue, 0, 0);

			foreach (var item in itemsLayout)
			{
				position.y = item.transform.localPosition.y;			
				position.x += item.bounds.size.x * 0.5f;

				item.transform.localPosition = position;
				position.x += item.bounds.size.x * 0.5f + gap;

                item.transform.gameObject.SetActive(true);
			}

			return true;
        }

        internal void ClearItems()
        {
			itemsWithColliders = new BoxCollider2D[0];
			itemsWithRenderer = new SpriteRenderer[0];
		}

		internal void AddItem(SpriteRenderer renderer)
        {
			// Each call copies the array into a new one that is one element longer.
			itemsWithRenderer = itemsWithRenderer.Concat(new SpriteRenderer[] { renderer }).ToArray();
        }

        internal void AddItem(BoxCollider2D collider)
        {
			itemsWithColliders = itemsWithColliders.Concat(new BoxCollider2D[] { collider }).ToArray();
        }

        internal void SetSize(Vector2 size)
        {
            // This changes the collider whose bounds the parameterless DoLayout uses.
            collider.size = size;
        }

        internal void AddItems(BoxCollider2D[] colliders)
        {
			itemsWithColliders = colliders;
        }
    }
}
