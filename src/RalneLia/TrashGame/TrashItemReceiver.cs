/*
 * A bin that reacts to dragged trash. A held item hovering over it opens the lid, and leaving
 * closes it. A received item is marked delivered, checked against BinType, frozen, then spun along
 * a curved path into the bin, switching to the masked consumed layer halfway. At the end it
 * reports the sort and a score or lost life, runs the overridable extra step, and destroys the
 * item.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using UnityEngine;

namespace RalneLia.TrashGame
{
    public class TrashItemReceiver : MonoBehaviour, IDraggableItemReceiver<TrashItem>, IDraggableItemHoverReceiver<TrashItem>
    {
        public TrashType BinType;

        [Header("Object Links")]
        [SerializeField] private Animator animator;

        [SerializeField] protected Transform itemEndPoint;
        
        [SerializeField][DrawSortingLayer] private int consumedItemLayer;
        /// <summary>
        /// Fires the Consume trigger this long before the item lands: a duration of 0.5 and a
        /// pre-delay of 0.1 trigger at 0.4 seconds.
        /// </summary>
        [SerializeField] private float consumeTriggerPreDelay;

        [Header("Animation Settings")]
        [SerializeField] private float itemToBinDuration = 0.5f;
        [SerializeField] private AnimationCurve itemToBinCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve itemToBinYOffset = AnimationCurve.Constant(0, 0, 0);
        /// <summary>
        /// Degrees per frame about the z axis, drawn once per item.
        /// </summary>
        [SerializeField, MinMax(-100, 100)] private MinMaxFloat rotationSpeed = new MinMaxFloat(-5, 5);

        private readonly int ANIMATOR_OPEN_HASH = Animator.StringToHash("Open");
        private readonly int ANIMATOR_CLOSE_HASH = Animator.StringToHash("Close");
        private readonly int ANIMATOR_CONSUME_HASH = Animator.StringToHash("Consume");

        public void OnItemHoverEnter(DraggableItem<TrashItem> item)
        {
            // An item that is not held neither opens nor closes the lid.
            if ((item as TrashItem).PickedUp)
            {
                PlayOpen();
            }
        }

        public void OnItemHoverExit(DraggableItem<TrashItem> item)
        {
            if ((item as TrashItem).PickedUp)
            {
                PlayClose();
            }
        }

        public void OnReceiveItem(DraggableItem<TrashItem> item)
        {
            var trashItem = item as TrashItem;
            // Set at once, so the kill collider does not count this item as lost if it leaves the
            // play area on its way in.
            trashItem.Delivered = true;
            bool match = trashItem.TrashType == BinType;
            PlayConsume(item, match);
        }

        private void PlayOpen()
        {
            animator.SetTrigger(ANIMATOR_OPEN_HASH);
        }

        private void PlayClose()
        {
            animator.SetTrigger(ANIMATOR_CLOSE_HASH);
        }

        private void PlayConsume(DraggableItem<TrashItem> item, bool match)
        {
            (item as TrashItem).FailSafeConsume();

            // FailSafeConsume has already dropped and frozen the item, so only this animation
            // moves it.
            StartCoroutine(ConsumeRoutine(item, match));
        }
            
        private IEnumerator ConsumeRoutine(DraggableItem<TrashItem> item, bool match)
        {
            CoroutineRunner.ExecuteAfter(() => { animator.SetTrigger(ANIMATOR_CONSUME_HASH); }, itemToBinDuration - consumeTriggerPreDelay);
            yield return StartCoroutine(MoveItemToBin(item, match));
        }

        private IEnumerator MoveItemToBin(DraggableItem<TrashItem> item, bool match)
        {
            var startPos = item.transform.position;
            var endPos = itemEndPoint.position;

            bool changedLayer = false;

            float rotation = rotationSpeed.GetRandomValue();

            // Progress is time-based, so the flight always takes itemToBinDuration seconds.
            for (float t = 0; t < 1; t += Time.deltaTime / itemToBinDuration)
            {
                // The item can be destroyed mid-flight, for example by the restart notification.
                if (item == null)
                    yield break;

                float delta = itemToBinCurve.Evaluate(t);
                // Height follows linear progress plus the offset curve, while the other axes
                // follow itemToBinCurve, which gives the arc.
                float y = Mathf.Lerp(startPos.y, endPos.y, t) + itemToBinYOffset.Evaluate(t);

                item.transform.position = Vector3.Lerp(startPos, endPos, delta).With(y: y);
                item.transform.Rotate(Vector3.forward, rotation);

                // Runs once, past the halfway point, so the item disappears behind the bin's mask
                // as it drops in.
                if (t > 0.5f && !changedLayer)
                {
                    //Change sorting layer
                    var renderers = item.GetComponentsInChildren<SpriteRenderer>();
                    renderers.ExecuteStepped(sr => { sr.sortingLayerID = consumedItemLayer; sr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask; });

                    changedLayer = true;
                }

                yield return null;
            }

            // Snaps to the end point, because the loop stops before t reaches exactly 1.
            item.transform.position = endPos;

            //Trash consumed
            Notifications.Instance.Dispatch("Trash Item Sorted", match);
            if (!match)
            {
                //Decrement life
                CameraHelper.Shake();

                Notifications.Instance.Dispatch("Trash life lost", null);
            }
            else
            {
                Notifications.Instance.Dispatch("ScoreIncreased", null);
            }

            // Subclasses can add disposal work here; the item is destroyed only after it finishes.
            yield return StartCoroutine(ExtraItemDisposeStep(item));

            Destroy(item.gameObject);
        }

        protected virtual IEnumerator ExtraItemDisposeStep(DraggableItem<TrashItem> trash)
        {
            // By default, just waits one frame.
            yield return null;
        }
    }
}
