/*
 * Draws a stretchable arm sprite from its base to a hand, and moves the hand toward a held item or
 * back to a rest point. PickUpItem and DropItem each replace any running interpolation coroutine.
 * While one runs, LateUpdate places the hand at the interpolated pose; otherwise the hand follows
 * target. Each LateUpdate then aims arm and hand along the base-to-hand vector and resizes the
 * sprite to reach the hand, in the editor too because of ExecuteInEditMode.
 */
using System.Collections;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace RalneLia.TrashGame
{
    [ExecuteInEditMode]
    public class RobotArm : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private float extendSpeed = 1;
        [SerializeField] private float retractSpeed = 1;
        [SerializeField] private bool fakeConstantMass = true;
        [SerializeField] private AnimationCurve retractCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField] private float quickFixLengthMultiplier = 1f;
        [ShowIf("fakeConstantMass", true)]
        [SerializeField] private float minWidth = 0.5f;
        [ShowIf("fakeConstantMass", true)]
        [SerializeField] private float maxWidth = 1.5f;
        [ShowIf("fakeConstantMass", true)]
        [SerializeField] private float maxWidthDistance = 5f;

        [Header("Object Links")]
        [SerializeField] private SpriteRenderer arm;
        [SerializeField] private Transform      hand;
        [SerializeField] private Transform      handPositionReference;
        [SerializeField] private Transform      rootTransform;
        [DrawSortingLayer]
        [SerializeField] private int            holdingItemLayer;

        /// <summary>
        /// Captured in Awake and restored only when a drop interpolation finishes.
        /// </summary>
        private int                             origLayer;
        [HideInInspector] public Transform      target;
        private Vector3 handToArmDir;

        private bool animatingHand;
        private IEnumerator armRoutine;
        private Vector3 handPos;
        private Quaternion handRot;


        private void OnEnable()
        {
            Notifications.Instance.Register("RestartGame", OnRestart);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("RestartGame", OnRestart);
        }

        private void OnRestart(object payload = null)
        {
            StopAllCoroutines();
            target = null;
        }

        private void Awake()
        {
            origLayer = arm.sortingLayerID;        
        }

        public void PickUpItem(TrashItem item)
        {
            target = item.transform;
            arm.sortingLayerID = holdingItemLayer;

            if(armRoutine != null)
                StopCoroutine(armRoutine);
            
            // SetArmInterp reads target.position every frame, so the hand tracks an item that
            // moves while the arm extends.
            armRoutine = SetArmInterp(target, extendSpeed);
            StartCoroutine(armRoutine);
        }

        public void DropItem()
        {
            target = null;

            if(armRoutine != null)
                StopCoroutine(armRoutine);
            
            // The layer is restored only once the hand reaches the rest point, so the arm stays on
            // the holding layer while it retracts.
            armRoutine = SetArmInterp(handPositionReference, retractSpeed, retractCurve, () => arm.sortingLayerID = origLayer);
            StartCoroutine(armRoutine);
        }

        private void LateUpdate()
        {
            if(target != null && !animatingHand)
                hand.transform.position = target.transform.position;
            else if(animatingHand)
            {
                hand.transform.position = handPos;
                hand.transform.rotation = handRot;
            }
            
            handToArmDir = hand.transform.position - arm.transform.position;
            float angle = Mathf.Atan2(handToArmDir.y, handToArmDir.x) * Mathf.Rad2Deg;
            Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
            arm.transform.rotation = rot;
            // This overwrites any rotation set from handRot above, so the hand keeps the aim
            // angle.
            hand.transform.rotation = rot;

            Bounds bounds = arm.bounds;
            bounds.SetMinMax(arm.bounds.min, hand.transform.position);

            // Dividing the world distance by the root's x scale gives the sprite width in the
            // arm's own units. Example: distance 4, root scale 2 and multiplier 1 give width 2.
            float length = handToArmDir.magnitude / (rootTransform != null ? rootTransform.localScale.x : transform.root.localScale.x) * quickFixLengthMultiplier;

            // The factor 1 minus distance/maxWidthDistance is clamped to [minWidth, maxWidth],
            // then to [0, 1] by Lerp. With the defaults, distance 0 gives width 1.5 and distance 5
            // or more gives 1.0.
            if(fakeConstantMass)
                arm.transform.localScale = arm.transform.localScale.With(y: Mathf.Lerp(minWidth, maxWidth, Mathf.Clamp(1-(handToArmDir.magnitude/maxWidthDistance), minWidth, maxWidth)));

            arm.size = new Vector2(length, arm.size.y);
        }


        private IEnumerator SetArmInterp(Transform target, float speed, AnimationCurve curve = null, System.Action callback = null)
        {
            animatingHand = true;
            Vector3 startPos = hand.transform.position;
            Quaternion startRot = hand.transform.rotation;
            // t grows by deltaTime/speed each frame, so speed is the duration in seconds: 2 takes
            // about two seconds.
            for(float t = 0f; t < 1f; t += Time.deltaTime/speed)
            {
                handPos = Vector3.Lerp(startPos, target.position, curve != null ? curve.Evaluate(t) : t);
                handRot = Quaternion.Slerp(startRot, target.rotation, t);

                yield return null;
            }
            // The loop's last frame used a t below 1, so the exact pose is set here.
            hand.transform.position = target.position;
            hand.transform.rotation = target.rotation;

            animatingHand = false;

            if(callback != null)
                callback();
        }

        
    }
}
