/*
 * Lets the player scroll the camera down a finished tower after a game ends, then signals when the
 * bottom is reached. TowerGameOver shows the child UI and unlocks dragging. Drags move the camera
 * directly and leave momentum that a coroutine decays after release, with every move clamped
 * between the game's starting camera height and MaxTop. If no drag happens within
 * AutoScrollWaitTime, or the fast-scroll button is pressed, the camera is tweened to the start
 * height instead. Both routes dispatch GameOverBottomReached, guarded by bottomReached, and a new
 * game or restart hides the UI and locks dragging again.
 */
using System.Collections;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace RalneLia.TowerBuildingGame
{
    public class PostGameTowerAdmiration : MonoBehaviour, IEndDragHandler, IDragHandler
    {
        [Header("Object Links")]
        public Button FastScrollButton;
        public Image DragImage;
        public TowerMoveCamera Target;
        public float Drag;
        public float KillMagnitude;

        [Header("Scroll Settings")]
        public float AutoScrollWaitTime = 4f;
        public float ScrollSpeed = 1f;
        public float BottomReachedLeeway = 1f;

        [Header("Fast Scroll Settings")] 
        [SerializeField] private AnimationCurve fastScrollCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] private float fastScrollDuration = 2f;
        
        private IEnumerator momentumRoutine;
        private Vector3 momentum;

        /// <summary>
        /// Set by any drag or fast scroll; the delayed auto-scroll in EnablePostGameFlow does
        /// nothing once it is true.
        /// </summary>
        private bool userActionTaken;
        private bool bottomReached;

        private bool postFlowEnabled;

        /// <summary>
        /// Whether the drag image is enabled doubles as the scroll lock; LockScroll and
        /// UnlockScroll toggle it and the drag handlers and LateUpdate check it.
        /// </summary>
        private bool DragEnabled => DragImage.enabled;
        
        private void Awake()
        {
            if (Target == null)
            {
                Target = FindObjectOfType<TowerMoveCamera>();
            }
        }

        private void Start()
        {
            FastScrollButton.onClick.AddListener(FastScrollClicked);
            DisablePostGameFlow();
        }

        private void OnEnable()
        {
            Notifications.Instance.Register("NewGameStarted", OnNewGame);
            Notifications.Instance.Register("RestartGame", OnNewGame);
            Notifications.Instance.Register("TowerGameOver", GameOver);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("NewGameStarted", OnNewGame);
            Notifications.Instance.Unregister("RestartGame", OnNewGame);
            Notifications.Instance.Unregister("TowerGameOver", GameOver);
        }

        private void OnNewGame(object payload)
        {
            bottomReached = false;
            DisablePostGameFlow();
        }

        private void GameOver(object payload)
        {
            EnablePostGameFlow();
        }

        private void FastScrollClicked()
        {
            LockScroll();
            if (momentumRoutine != null)
            {
                StopCoroutine(momentumRoutine);
            }

            // Marks the bottom as reached up front so LateUpdate does not dispatch
            // GameOverBottomReached as well; FastMove dispatches it when it finishes.
            bottomReached = true;
            userActionTaken = true;
            StartCoroutine(FastMove());
            FastScrollButton.transform.parent.gameObject.SetActive(false);
        }
        private void LockScroll()
        {
            DragImage.enabled = false;
        }
        private void UnlockScroll()
        {
            DragImage.enabled = true;
        }
        private IEnumerator FastMove()
        {
            var startPos = Target.transform.position;
            var endPos = Target.InitialGamePosition;
            // t advances by the frame's share of fastScrollDuration, e.g. 2 seconds at 60 frames
            // per second takes about 120 frames; the loop stops before t reaches 1, so the
            // position is snapped to the end afterwards.
            for (float t = 0f; t < 1f; t += Time.deltaTime / fastScrollDuration)
            {
                var s = fastScrollCurve.Evaluate(t);
                Target.transform.position = Vector3.Lerp(startPos, endPos, s);
                yield return null;
            }
            Target.transform.position = endPos;
            
            Notifications.Instance.Dispatch("GameOverBottomReached");
        }

        private void EnablePostGameFlow()
        {
            postFlowEnabled = true;
            
            userActionTaken = false;
            UnlockScroll();
            SetChildrenActive(true);
            
            // Runs after AutoScrollWaitTime seconds and starts the fast scroll only if the player
            // has not dragged meanwhile.
            CoroutineRunner.ExecuteAfter(() =>
            {
                if (userActionTaken)
                    return;
                FastScrollClicked();
            }, AutoScrollWaitTime);
        }

        private void DisablePostGameFlow()
        {
            postFlowEnabled = false;
            LockScroll();
            SetChildrenActive(false);
        }

        private void SetChildrenActive(bool active)
        {
            // Casting the transform enumerates its direct children only; deeper objects follow
            // their parent's active state.
            transform.Cast<Transform>().ToList().ForEach(o => o.gameObject.SetActive(active));
        }
        
        private IEnumerator Momentum()
        {
            // Momentum is multiplied by Drag each frame until its squared length is at or below
            // KillMagnitude, so the loop relies on Drag being below 1; e.g. Drag 0.9 turns a step
            // of 10 into 9, then 8.1, then 7.29.
            while (momentum.sqrMagnitude > KillMagnitude)
            {
                MoveTarget(momentum);
                momentum *= Drag;
                yield return null;
            }
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            if (!DragEnabled)
                return;
            userActionTaken = true;
            // Dragging up (positive delta y) moves the camera down, and the last drag step becomes
            // the momentum carried after release.
            momentum = Vector3.down * eventData.delta.y * ScrollSpeed;
            MoveTarget(momentum);
        }
        
        private void MoveTarget(Vector3 movement)
        {
            var target = Target.transform.position + movement;
            // Clamped between MaxTop and the starting game height, so the camera can rest exactly
            // on the bottom that LateUpdate checks for.
            target.y = Mathf.Min(target.y, Target.MaxTop);
            target.y = Mathf.Max(target.y, Target.InitialGamePosition.y);
            Target.transform.position = target;
            
            CheckButtonVisibility();
        }

        private void CheckButtonVisibility()
        {
            // The button shows only while the camera is more than BottomReachedLeeway above the
            // bottom.
            var buttonVisible = Target.transform.position.y > Target.InitialGamePosition.y + BottomReachedLeeway;
            FastScrollButton.transform.parent.gameObject.SetActive(buttonVisible);
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!DragEnabled)
                return;
            // Any earlier momentum coroutine is stopped so only one decays at a time.
            if (momentumRoutine != null)
            {
                StopCoroutine(momentumRoutine);
            }
            momentumRoutine = Momentum();
            StartCoroutine(momentumRoutine);
        }

        private void LateUpdate()
        {
            if (!postFlowEnabled)
                return;
            if (bottomReached)
                return;
            if (!DragEnabled)
                return;

            // Reaching the bottom ends the flow, stops the momentum coroutine and notifies
            // listeners.
            if (Target.transform.position.y <= Target.InitialGamePosition.y)
            {
                bottomReached = true;
                DisablePostGameFlow();
                
                StopAllCoroutines();
                Notifications.Instance.Dispatch("GameOverBottomReached");
            }

        }
    }
}
