/*
 * Makes cake decorations draggable, keeps a dragged item drawn above earlier ones, and lets
 * dropped items fall away. ItemRenderer wraps either a SpriteRenderer or a SpriteMeshInstance so
 * both kinds of sorting order can be read and written the same way. On drag start, an item's
 * renderers are shifted so their lowest order equals the static shared counter, and the counter
 * then moves past the item's highest order. During a drag the item mirrors itself depending on
 * which side of x = 0 it is on. Released items that are not over a receiver get a Rigidbody2D, are
 * pushed for three seconds, and are then destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Anima2D;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace RalneLia.CakeGame
{
	public class ItemRenderer
	{
		private SpriteRenderer spriteRenderer;
		private SpriteMeshInstance meshRenderer;

		public ItemRenderer(SpriteRenderer spriteRenderer, SpriteMeshInstance meshRenderer)
		{
			this.spriteRenderer = spriteRenderer;
			this.meshRenderer = meshRenderer;
		}

		public int SortingOrder
		{
			get
			{
				// Callers pass exactly one of the two renderers and null for the other; the null
				// one decides which is used.
				return spriteRenderer == null ? meshRenderer.sortingOrder : spriteRenderer.sortingOrder;
			}
			set
			{
				if (spriteRenderer == null)
				{
					meshRenderer.sortingOrder = value;
				}
				else
				{
					spriteRenderer.sortingOrder = value;
				}
			}
		}
	}

	public class CakeItem : DraggableItem<CakeItem>
	{
		/// <summary>
		/// Static and shared by every CakeItem; CakeGameController.ResetCake sets it back to 0.
		/// </summary>
		public static int sortingOrder = 0;

		public bool useGravity;
		
		private bool isFlipped;
		private bool isInteractable = true;
		/// <summary>
		/// Holds the fall coroutine so that grabbing a falling item can stop it.
		/// </summary>
		private Coroutine myCoroutine;
		
		private void OnEnable()
		{
			Notifications.Instance.Register("Disabled cake interaction", DisableInteraction);
			Notifications.Instance.Register("Enabled cake interaction", EnableInteraction);
		}
		
		private void OnDisable()
		{
			Notifications.Instance.Unregister("Disabled cake interaction", DisableInteraction);
			Notifications.Instance.Unregister("Enabled cake interaction", EnableInteraction);
		}
		
		private void EnableInteraction(object payload)
		{
			isInteractable = true;
		}
		
		private void DisableInteraction(object payload)
		{
			isInteractable = false;
		}
		
		public override void OnDragStart(TouchData touchData)
		{
			if (isInteractable)
			{
				base.OnDragStart(touchData);

				if (myCoroutine != null)
				{
					// Removing the Rigidbody2D together with the coroutine stops physics from
					// moving the item while it is held.
					Destroy(GetComponent<Rigidbody2D>());
					StopCoroutine(myCoroutine);
				}
				
				// Moves the item to the end of its parent's child list.
				transform.SetAsLastSibling();

				UpdateFlipping();
				SetSpriteRendererSortingOrder();
			}
		}

		public override void OnDrag(TouchData touchData, float deltaTime)
		{
			if (isInteractable)
			{
				base.OnDrag(touchData, deltaTime);

				UpdateFlipping();
			}
		}

		public override void OnDragStop(TouchData touchData, float deltaTime)
		{
			if (isInteractable)
			{
				base.OnDragStop(touchData, deltaTime);

				UpdateFlipping();

				Notifications.Instance.Dispatch("Placed Cake Itwem", null);

				// If this Item is not hovering over an Area, then apply Gravity on it
				if (hoveredItemReceiver == null)
				{
					// Only items dropped outside a receiver get physics; placed items stay where
					// they are.
					var rigid = gameObject.AddComponent<Rigidbody2D>();
					rigid.mass = 0.1f;
					rigid.freezeRotation = true;

					myCoroutine = StartCoroutine(MoveDown(3, rigid));
				}
			}
		}

		private IEnumerator MoveDown(float duration, Rigidbody2D rigidbody2D)
		{
			float elapsedTime = 0;

			while (elapsedTime <= duration)
			{
				elapsedTime += Time.deltaTime;
				if (useGravity)
				{
					// The force is added every frame to a body of mass 0.1. With useGravity false
					// the sign flips, so the item is pushed upward.
					rigidbody2D.AddForce(Vector2.down * 1000);
				}
				else
				{
					rigidbody2D.AddForce(Vector2.down * -1000);
				}
				yield return null;
			}

			// The item is destroyed once the duration ends, whether or not it left the screen.
			Destroy(gameObject);
		}

		// Flip this item by x axis when needed
		private void UpdateFlipping()
		{
			// The flip state follows the sign of x. For example, an unflipped item dragged to x =
			// -1 flips, and flips back once x reaches 0 or more.
			if (isFlipped)
			{
				if (transform.position.x >= 0)
				{
					Flip();
				}
			}
			else
			{
				if (transform.position.x < 0)
				{
					Flip();
				}
			}
		}

		// flip this CakeItem against x axis
		private void Flip()
		{
			isFlipped = !isFlipped;
			// Mirroring is done by negating the x scale, so repeated flips cancel out.
			transform.localScale =
				new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

		private void SetSpriteRendererSortingOrder()
		{
			List<ItemRenderer> itemRenderers = new List<ItemRenderer>();

			var spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
			foreach(var renderer in spriteRenderers)
			{
				itemRenderers.Add(new ItemRenderer(renderer, null));
			}
			var meshRenderers = GetComponentsInChildren<SpriteMeshInstance>(true);
			foreach(var renderer in meshRenderers)
			{
				itemRenderers.Add(new ItemRenderer(null, renderer));
			}

			// An item with no renderers of either kind leaves the shared counter unchanged.
			if (itemRenderers.Count == 0)
			{
				return;
			}

			// Find lowest and highest sortingOrder among all SpriteRenderers
			int lowest = int.MaxValue, highest = int.MinValue;
			foreach (var itemRenderer in itemRenderers)
			{
				if (itemRenderer.SortingOrder < lowest)
				{
					lowest = itemRenderer.SortingOrder;
				}
				else if (itemRenderer.SortingOrder > highest)
				{
					highest = itemRenderer.SortingOrder;
				}
			}

			// Returns without changing anything when the highest order found equals the shared
			// counter.
			if (highest == sortingOrder)
			{
				return;
			}

			// set sortingOrder of all spriteRenderers by following the rule [original sortingOrder - lowest sortingOrder + current shared sortingOrder]
			highest = int.MinValue;
			foreach (var itemRenderer in itemRenderers)
			{
				// For example, orders 2 and 5 with a lowest of 2 and a counter of 10 become 10 and
				// 13, and the counter then becomes 14.
				itemRenderer.SortingOrder = itemRenderer.SortingOrder - lowest + sortingOrder;
				if (itemRenderer.SortingOrder > highest)
				{
					highest = itemRenderer.SortingOrder;
				}
			}

			// update sortingOrder for the next CakeItem come in
			sortingOrder = highest + 1;
		}
	}
}
