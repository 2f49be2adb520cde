/*
 * A trash piece that stays inert in the pipe until PickUp runs. PickUp hands it to the drag
 * manager on the next frame, enables its collider, freezes its physics, and scales it up onto the
 * picked-up sorting layer. While it is held, a coroutine samples its movement each frame.
 * Releasing the holding finger calls Drop, which throws the body with that movement and restores
 * scale and layer. Pick-up and drop are announced with the finger id, even when a held item is
 * destroyed. A restart notification destroys every item.
 */
using Facebook.Unity;
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using UnityEngine;

namespace RalneLia.TrashGame
{
    public class TrashItem : DraggableItem<TrashItem>, IClickable, IClickListener
    {
        /// <summary>
        /// Compared with a bin's BinType when the item is received.
        /// </summary>
        public TrashType TrashType;
        /// <summary>
        /// Set by a receiver; the kill collider ignores delivered items.
        /// </summary>
        public bool Delivered;

        public bool PickedUp { get; private set; }

        [SerializeField] private TrashGameIdentity settings;

        private Vector3 origScale;

        private Collider2D collider;
        private Rigidbody2D rigidbody;
        
        /// <summary>
        /// Null while the item is not held; only this finger's release drops it.
        /// </summary>
        private int? pickedUpFinger;
        /// <summary>
        /// Change in position over the last frame, not a per-second speed.
        /// </summary>
        private Vector3 velocity;
        private Vector3 lastPosition;

        /// <summary>
        /// Kept so that a new scale change can stop one still running.
        /// </summary>
        private IEnumerator itemScaleRoutine;

        private Transform graphicsParent;

        private SpriteRenderer[] childRenderers;

        private void Awake()
        {
            collider = GetComponent<Collider2D>();
            collider.enabled = false; //Collider enabled on pickup

            graphicsParent = transform.GetChild(0); //First child is the graphics object

            // Base for both scale targets, so repeated pickups never compound the scale.
            origScale = graphicsParent.localScale;

            SetSortingLayers(settings.TrashItemNotPickedUpLayer);

            rigidbody = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            Notifications.Instance.Register("BeginPlayNewGame", OnRestart);
            AddListener();
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("BeginPlayNewGame", OnRestart);
            RemoveListener();
        }

        private void OnRestart(object payload)
        {
            Destroy(gameObject);
        }

        public void PickUp(TouchData touchData)
        {
            // Registration with the drag manager is deferred to the next frame through
            // CoroutineRunner.
            Action action = () =>
            {
                InputManager.dragManager.ForceAddDraggable(this, touchData);
            };
            CoroutineRunner.RunNextFrame(action);

            PickedUp = true;
            collider.enabled = true;

            // A kinematic body ignores gravity and forces, so only the drag moves it while held.
            rigidbody.isKinematic = true;

            lastPosition = transform.position;
            // lastPosition is seeded first so the first velocity sample measures real movement.
            StartCoroutine(VelocityCapture());

            ScaleUp();
            
            SetSortingLayers(settings.TrashItemPickedUpLayer);

            //Allow for dragging
            pickedUpFinger = touchData.FingerID;

            // Detached from the pipe so the pipe's shake no longer carries it.
            transform.SetParent(null);

            Notifications.Instance.Dispatch("Trash Item Picked Up", new ItemPickupData { FingerID = touchData.FingerID, Item = this });
        }

        public void Drop()
        {
            PickedUp = false;

            rigidbody.isKinematic = false; //Has to be before AddForce
            // Throws the item with its last frame's movement: moving 0.02 units in the final frame
            // gives a force of 20.
            rigidbody.AddForce(velocity * 1000);
            
            ScaleDown();
            
            SetSortingLayers(settings.TrashItemNotPickedUpLayer);

            // Reports -1 when no finger was recorded.
            Notifications.Instance.Dispatch("Trash Item Dropped", new ItemPickupData { FingerID = pickedUpFinger.HasValue ? pickedUpFinger.Value : -1, Item = this });

            pickedUpFinger = null;
        }

        private void ScaleUp()
        {
            //Animate pickup
            if (itemScaleRoutine != null)
            {
                StopCoroutine(itemScaleRoutine);
            }

            itemScaleRoutine = ScaleItemTo(origScale * settings.TrashItemPickedUpScale);
            StartCoroutine(itemScaleRoutine);
        }

        private void ScaleDown()
        {
            if (itemScaleRoutine != null)
            {
                StopCoroutine(itemScaleRoutine);
            }

            itemScaleRoutine = ScaleItemTo(origScale);
            StartCoroutine(itemScaleRoutine);
        }

        public void Consume() 
        {
            // Stops physics and hit detection so a bin can animate the item without interference.
            rigidbody.isKinematic = true;
            collider.enabled = false;
        }

        public void FailSafeConsume()
        {
            // Dropping first sends the drop notification and frees the finger before the item is
            // frozen.
            if(PickedUp)
            {
                Drop();
            }
            Consume();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // A held item destroyed mid-drag still reports a drop, so listeners can free its
            // finger.
            if (PickedUp)
            {
                Notifications.Instance.Dispatch("Trash Item Dropped", new ItemPickupData { FingerID = pickedUpFinger.HasValue ? pickedUpFinger.Value : -1, Item = this });
            }
        }

        #region Private Methods

        private void SetSortingLayers(int layer)
        {
            // Renderers are collected once, on the first call from Awake; children added later are
            // not included.
            if (childRenderers == null)
                childRenderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (var sr in childRenderers)
            {
                sr.sortingLayerID = layer;
            }
        }

        #endregion


        #region Coroutines
        private IEnumerator ScaleItemTo(Vector3 targetScale)
        {
            // Starts from the current scale, so an interrupted scale animation carries on without
            // a jump.
            var startScale = graphicsParent.transform.localScale;
            for (float t = 0f; t < 1f; t += Time.deltaTime / settings.TrashItemPickedUpScaleDuration)
            {
                var delta = settings.TrashItemPickedUpScaleCurve.Evaluate(t);
                graphicsParent.transform.localScale = Vector3.Lerp(startScale, targetScale, delta);
                yield return null;
            }
            graphicsParent.transform.localScale = targetScale;
        }

        private IEnumerator VelocityCapture() 
        {
            // Skips the pickup frame, then records movement every frame until the item is dropped.
            yield return null;
            while(PickedUp)
            {
                velocity = transform.position - lastPosition;
                lastPosition = transform.position;
                
                yield return null;
            }
        }
        #endregion

        #region IClickable Implementations
        public void OnClickUp(TouchData touchData)
        {
            // Releases from any other finger are ignored.
            if (pickedUpFinger.HasValue && touchData.FingerID == pickedUpFinger.Value)
            {
                Drop();
            }
        }

        public void OnClickDown(TouchData touchData) { }

        public void OnClicked(TouchData touchData) { }

        public void AddListener()
        {
            settings.InputListeners.AddListener(this);
        }

        public void RemoveListener()
        {
            settings.InputListeners.RemoveListener(this);
        }
        #endregion

        #region Data Structures
        public struct ItemPickupData
        {
            public int FingerID;
            public TrashItem Item;
        }

        #endregion
    }
}
