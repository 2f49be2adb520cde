/*
 * Keeps trash items in a fixed row of slots along a Bezier curve, one slot per entry in points.
 * SpawnItem creates an item at the curve start and queues it. CheckAndUpdatePipe then moves queued
 * items into free slots, or dispatches a pipe-clogged loss if every slot is taken while items
 * still wait. Dragging the pipe with a free finger takes the item in slot 0, shifts the others
 * down and refills from the queue. InitializePipe must run before SpawnItem, since it creates the
 * queue and slot array.
 */
using MidaVel.Plugin.Backend;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalneLia.TrashGame
{
    public class TrashGamePipe : MonoBehaviour, IDraggable, IInteractable {
        /// <summary>
        /// Counts only placed items; items still waiting in the queue do not make this false.
        /// </summary>
        public bool IsEmpty => cells.All(c => c == null);

        [Header("Animation Settings")]
        [SerializeField] private AnimationCurve scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private AnimationCurve moveCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField] private AnimationCurve filledShakeCurve = Curves.Linear;
        [SerializeField] private float filledShakeMultiplier = 0.1f;

        /// <summary>
        /// MoveItem advances t by deltaTime times this value, so every slot move lasts
        /// 1/cellsPerUnit seconds whatever the distance.
        /// </summary>
        [SerializeField] private float cellsPerUnit = 1f;

        [SerializeField] private bool blocksRaycasts = false;
        public bool BlocksRaycasts => blocksRaycasts;

        public bool IsSingleTouch { get; set; }

        [SerializeField] private BezierCurve curve;
        /// <summary>
        /// Curve parameters of the slots; the length sets the slot count, and index 0 is the slot
        /// items are taken from.
        /// </summary>
        [SerializeField] private float[] points;

        [Header("Object Links")]
        [SerializeField] private Animator pipeAnimator;

        private readonly int PIPE_FILLED_AMOUNT_HASH = Animator.StringToHash("FilledAmount");

        /// <summary>
        /// Spawned items waiting for a free slot, kept in spawn order.
        /// </summary>
        private Queue<GameObject> queuedItems;
        /// <summary>
        /// Slot contents, where null marks a free slot.
        /// </summary>
        private GameObject[] cells;
        private Vector3 origPos;

        private Coroutine sizeLerpRoutine;
        /// <summary>
        /// Also read by FixedUpdate to size the shake.
        /// </summary>
        private float filledAmount;

        private int count;

        private void Awake()
        {
            origPos = transform.position;
        }

        private void OnDisable()
        {
            // The fill tween runs on the shared CoroutineRunner, not on this component, so it is
            // stopped there, and only while that runner still exists.
            if(sizeLerpRoutine != null && Singleton<CoroutineRunner>.Instance != null)
            {
                Singleton<CoroutineRunner>.Instance.StopCoroutine(sizeLerpRoutine);
            }
        }

        public void InitializePipe()
        {
            //Clear queue
            if (queuedItems != null)
            {
                while (queuedItems.Count > 0)
                {
                    Destroy(queuedItems.Dequeue());
                }
            }

            queuedItems = new Queue<GameObject>();

            //Clear cells
            if (cells != null)
            {
                // Leftover items from a previous round are destroyed before the slot array is
                // replaced.
                for (int i = cells.Length - 1; i >= 0; i--)
                {
                    Destroy(cells[i]);
                }
            }

            cells = new GameObject[points.Length];

            CheckAndUpdatePipe();
        }

        public void SpawnItem(TrashItem itemPrefab) 
        {
            var item = Instantiate(itemPrefab.gameObject, curve.Evaluate(0), Quaternion.identity, transform).GetComponent<TrashItem>();
            item.name = "Item " + ++count;

            queuedItems.Enqueue(item.gameObject);


            CheckAndUpdatePipe();
        }

        private void CheckAndUpdatePipe()
        {
            while (queuedItems.Count > 0)
            {
                if (cells.Any(c => c == null))
                {
                    // Fills only the lowest free slot, then breaks so the outer loop checks the
                    // queue and free space again.
                    for (int i = 0; i < cells.Length; i++)
                    {
                        if (cells[i] != null)
                            continue;
                        
                        var item = queuedItems.Dequeue();

                        StartCoroutine(MoveItem(item, 0, points[i]));
                        
                        cells[i] = item;

                        break;
                    }
                }
                else 
                {
                    Notifications.Instance.Dispatch("It is Endnsday My Dudes", TrashGameLoseType.PipeClogged);
                    Debug.Log("YOU LOSE IN GARBAGE GAME");
                    break;
                }
            }

            var from = pipeAnimator.GetFloat(PIPE_FILLED_AMOUNT_HASH);
            // Only fills beyond half count: with 5 slots, 2 items give 2/4 - 0.5 = 0, 4 give 0.5,
            // and 5 give 0.75.
            filledAmount = Mathf.Clamp01(cells.Count(c => c != null) / (cells.Length - 1f) - 0.5f);
            // Tweens the animator value from where it is now to the new fill over one second with
            // an overshoot curve.
            sizeLerpRoutine = Tween.LerpFloat(v =>
            {
                pipeAnimator.SetFloat(PIPE_FILLED_AMOUNT_HASH, v);                
            }, from, filledAmount, 1f, SingletonAsset<Curves>.Instance.Overshoot);
        }

        private void FixedUpdate()
        {
            // Jitters the pipe around its start position, with a size taken from the shake curve
            // at the current fill.
            transform.position = origPos + UnityEngine.Random.insideUnitSphere * filledShakeCurve.Evaluate(filledAmount) * filledShakeMultiplier;
        }


        public void OnDrag(TouchData touchData, float deltaTime)
        {
            // Only a finger that is not already holding an item can take one, and nothing is taken
            // while OccupiedFingers is null.
            if (TrashGameController.OccupiedFingers != null && !TrashGameController.OccupiedFingers.Contains(touchData.FingerID))
            {
                if (cells != null && cells[0] != null)
                    PickUpItem(touchData);
            }
        }

        private void PickUpItem(TouchData touchData)
        {
            if (cells[0] == null)
                return;

            var item = cells[0];

            cells[0] = null;

            TrashItem trashItem = item.GetComponent<TrashItem>();
            trashItem.PickUp(touchData);

            cells[0] = null;

            // Each later item moves down exactly one slot, so a gap ahead of it stays: [A, null,
            // C] becomes [null, C, null].
            for (int i = 1; i < cells.Length; i++)
            {
                if (cells[i] == null)
                    continue;

                cells[i - 1] = cells[i];
                cells[i] = null;

                StartCoroutine(MoveItem(cells[i-1], points[i], points[i-1]));
            }

            // The freed slot lets the next queued item enter.
            CheckAndUpdatePipe();
        }

        private Vector3 GetPointFromPercentage(float percentage)
        {
            return curve.Evaluate(percentage);
        }

        private IEnumerator MoveItem(GameObject item, float from, float to)
        {
            // Snaps the item to its start point first, then moves it by curve parameter rather
            // than by straight-line distance.
            item.transform.position = GetPointFromPercentage(from);

            for (float t = 0; t < 1; t += Time.deltaTime * cellsPerUnit)
            {
                float delta = moveCurve.Evaluate(t);
                item.transform.position = GetPointFromPercentage(Mathf.Lerp(from, to, delta));
                yield return null;

                // An item that has left the pipe is no longer moved along it.
                if (Array.IndexOf(cells, item) < 0)
                    yield break;
            }

            item.transform.position = GetPointFromPercentage(to);
        }


        private void OnDrawGizmos()
        {
            // Editor-only markers showing where each slot lies on the curve.
            for (int i = 0; i < points.Length; i++)
                Gizmos.DrawSphere(curve.Evaluate(points[i]), 0.1f);
        }

        public void OnDragStart(TouchData touchData) {}

        public void OnDragStop(TouchData touchData, float deltaTime) {}
    }
}
