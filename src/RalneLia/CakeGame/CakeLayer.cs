/*
 * One tier of the cake. It adopts dropped cake items under its topping parent and shows the sprite
 * that CakeLayerSelector assigns, with a short elastic bounce. It also keeps the last icon
 * announced by "Selected cake item", so a tap on the tier spawns that topping through the icon's
 * OnTouchExit. The destruction notifications switch the tap off and on.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.CakeGame
{
    public class CakeLayer : MonoBehaviour, IDraggableItemReceiver<CakeItem>, IClickable, IInteractable
    {
        // Events -------------------------------------------------------------
        // Properties ==========================================================
        [Header("Settings")]
        [SerializeField, DrawSortingLayer] private int toppingSortingLayer;

        [Header("Object Links")]
        [SerializeField] private SpriteRenderer spriteRenderer;
        /// <summary>
        /// Parenting toppings here makes them move with the tier. The destruction classes unparent
        /// them before flinging them.
        /// </summary>
        [SerializeField] private Transform toppingParent;

        [Header("Animation Settings")]
        [SerializeField] private Transform animationTransform;
        [SerializeField] private float animationTime = 0.25f;
        [SerializeField] private float animationScale = 0.2f;

		// Fields ==============================================================
		private CakeItemIcon selectedItem;
        private IEnumerator animationRoutine;

        private bool isInteractable = true;

        // Callbacks ----------------------------------------------------------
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
        private void EnableInteraction(object payload)
        {
            isInteractable = true;
        }

        private void DisableInteraction(object payload)
        {
            isInteractable = false;
        }

        private void SelectedItem(object payload)
        {
            // A payload that is not a CakeItemIcon leaves null here, which turns tapping off until
            // another icon is selected.
            selectedItem = payload as CakeItemIcon;
        }

        public void OnReceiveItem(DraggableItem<CakeItem> item)
        {
            SoundManager.Instance.PlaySound("CakePlace");
            item.transform.SetParent(toppingParent);
        }

        public void SetLayerGraphics(Sprite layerGraphics)
        {
            spriteRenderer.sprite = layerGraphics;

            // The running bounce is stopped first, so two routines never write the scale at once
            // when sprites change quickly.
            if (animationRoutine != null)
            {
                StopCoroutine(animationRoutine);
            }

            animationRoutine = AnimateScale();
            StartCoroutine(animationRoutine);
        }

        private IEnumerator AnimateScale()
        {
            Vector3 startScale = Vector3.one;
            // t grows by the frame time divided by animationTime. At 60 fps with 0.25 s, that is
            // about 0.067 per frame, so roughly 15 frames.
            for (float t = 0f; t < 1f; t += Time.deltaTime / animationTime)
            {
                var curve = SingletonAsset<Curves>.Instance.ElasticBounce;
                float value = curve.Evaluate(t);
                // With the default animationScale of 0.2, a curve value of 1 gives scale 1.2 and a
                // value of 0 gives 1.
                animationTransform.localScale = startScale * (1f + (animationScale * value));
                yield return null;
            }
            // The loop exits before t reaches 1, so the scale is set exactly back to one here.
            animationTransform.transform.localScale = startScale;
        }

        public void OnClickDown(TouchData touchData)
        {
            if (selectedItem != null && isInteractable)
            {
                // The icon applies its own checks (selected, not already dragging, interactable)
                // before spawning at this touch.
                selectedItem.OnTouchExit(touchData);
            }
		}

		public void OnClickUp(TouchData touchData) { }

		public void OnClicked(TouchData touchData) { }
	}
}
