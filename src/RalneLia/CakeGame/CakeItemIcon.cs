/*
 * A palette icon for one kind of cake topping. Starting a drag on it selects it: the icon grows by
 * 1.5 and broadcasts "Selected cake item", so other icons shrink back and cake layers remember it.
 * Dragging from the icon, or a touch exit while it is selected, spawns a random prefab variant at
 * the touch point. CakeLayer's tap calls that touch exit. The spawned copy gets a random scale and
 * is handed to the drag manager, and the icon stays dimmed until that copy's drag stops. The
 * interaction notifications sent during cake destruction block both selecting and spawning.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.CakeGame
{
	public class CakeItemIcon : MonoBehaviour, IDraggable, IInteractable
	{
		// Events -------------------------------------------------------------
		// Properties ==========================================================
		[Header("Object Links")]
		[SerializeField] private SpriteRenderer spriteRenderer;
		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so with 3 variants indices 0, 1
		/// or 2 are picked. An empty array fails on indexing.
		/// </summary>
		[SerializeField] private Draggable[] prefabVariants;

		[SerializeField] private bool blocksRaycasts;
		public bool BlocksRaycasts => blocksRaycasts;
		public Draggable[] PrefabVariants => prefabVariants;

		[Header("Spawn Settings")]
		[SerializeField, MinMax(-1f, 1f)] private MinMaxFloat scaleVariance = new MinMaxFloat(-0.1f, 0.1f);
		[SerializeField] private bool useGravity = true;
		public MinMaxFloat ScaleVariance => scaleVariance;

		public bool IsSingleTouch => false;

		// Fields ==============================================================
		private Vector3 origScale;

		private bool selected;
		private bool isDragging;
		private bool isInteractable = true;

		// Callbacks ----------------------------------------------------------
		private void Awake()
		{
			// Captured once so Deselect can restore the exact scale instead of dividing out the
			// 1.5 factor.
			origScale = transform.localScale;
		}

		private void OnEnable()
		{
			Notifications.Instance.Register("Selected cake item", SelectedItem);
			Notifications.Instance.Register("Disabled cake interaction", DisableInteraction);
			Notifications.Instance.Register("Enabled cake interaction", EnableInteraction);
		}

		private void OnDisable()
		{
			Notifications.Instance.Unregister("Selected cake item", SelectedItem);
			Notifications.Instance.Unregister("Disabled cake interaction", DisableInteraction);
			Notifications.Instance.Unregister("Enabled cake interaction", EnableInteraction);
		}

		// Methods ------------------------------------------------------------
		// Public -------------------------------------------------------------
		public void OnTouchExit(TouchData touchData)
		{
			// isDragging limits spawning to one live copy at a time. It stays true until that
			// copy's OnDragStopped calls StopDragPrefab.
			if (selected && !isDragging && isInteractable)
			{
				// Add item to drag manager
				isDragging = true;

				int variantIdx = Random.Range(0, prefabVariants.Length);
				Draggable prefabCopy = GameObject.Instantiate(prefabVariants[variantIdx].gameObject).GetComponent<Draggable>();
				// The touch is converted to world space, but z is taken from the prefab so the
				// copy keeps its own depth.
				Vector3 pos = Camera.main.ScreenToWorldPoint(touchData.ScreenPosition);
				pos.z = prefabCopy.transform.position.z;
				prefabCopy.transform.position = pos;
				// If the random value is 0.1, the copy becomes 1.1 times its prefab scale; -0.1
				// gives 0.9.
				prefabCopy.transform.localScale *= 1f + scaleVariance.GetRandomValue();
				// The copy is pushed into the drag manager with the current touch, so the same
				// finger carries it on without a new press.
				InputManager.dragManager.ForceAddDraggable(prefabCopy, touchData);
				prefabCopy.OnDragStopped += StopDragPrefab;

				CakeItem cakeItem = prefabCopy.GetComponent<CakeItem>();
				// Every prefab variant needs a CakeItem component, or this line fails.
				cakeItem.useGravity = useGravity;

				StartDragPrefab(prefabCopy);
			}
		}

		public void OnDragStart(TouchData touchData)
		{
			Select();
		}

		public void OnDrag(TouchData touchData, float deltaTime)
		{
			// OnDrag runs on every drag update. The isDragging guard means only the first update
			// after a drop spawns a copy. Selection is not checked here, because OnDragStart has
			// already called Select.
			if (!isDragging && isInteractable)
			{
				// Add item to drag manager
				int variantIdx = Random.Range(0, prefabVariants.Length);
				Draggable prefabCopy = GameObject.Instantiate(prefabVariants[variantIdx].gameObject).GetComponent<Draggable>();
				Vector3 pos = Camera.main.ScreenToWorldPoint(touchData.ScreenPosition);
				pos.z = prefabCopy.transform.position.z;
				prefabCopy.transform.position = pos;
				prefabCopy.transform.localScale *= 1f + scaleVariance.GetRandomValue();
				InputManager.dragManager.ForceAddDraggable(prefabCopy, touchData);
				prefabCopy.OnDragStopped += StopDragPrefab;

				CakeItem cakeItem = prefabCopy.GetComponent<CakeItem>();
				cakeItem.useGravity = useGravity;

				StartDragPrefab(prefabCopy);
			}
		}

		public void OnDragStop(TouchData touchData, float deltaTime) { }

		private void Select()
		{
			if (!selected && isInteractable)
			{
				SoundManager.Instance.PlaySound("CakeSelect");
				selected = true;
				// The enlarged size marks the active icon. Repeated calls do not compound it,
				// because the selected check skips them.
				transform.localScale *= 1.5f;
				// Passing this icon as payload lets its own SelectedItem handler recognise itself
				// and stay selected.
				Notifications.Instance.Dispatch("Selected cake item", this);
			}
		}

		private void SelectedItem(object payload)
		{
			if (selected)
			{
				CakeItemIcon other = payload as CakeItemIcon;
				// Any other payload, including null, deselects this icon.
				if (other != this)
				{
					Deselect();
				}
			}
		}

		private void Deselect()
		{
			selected = false;
			transform.localScale = origScale;
		}

		private void EnableInteraction(object payload)
		{
			isInteractable = true;
		}

		private void DisableInteraction(object payload)
		{
			isInteractable = false;
		}

		private void StartDragPrefab(Draggable draggable)
		{
			isDragging = true;
			// Half alpha shows the icon is busy while its spawned copy is being dragged.
			spriteRenderer.color = spriteRenderer.color.WithAlpha(0.5f);
		}

		private void StopDragPrefab(Draggable draggable)
		{
			isDragging = false;
			spriteRenderer.color = spriteRenderer.color.WithAlpha(1f);
			// Unsubscribing drops the copy's reference back to this icon once its drag has ended.
			draggable.OnDragStopped -= StopDragPrefab;
		}
	}
}
