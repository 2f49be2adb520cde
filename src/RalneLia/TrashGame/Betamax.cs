/*
 * Gives the robot's arms to items being dragged, keyed by the finger that holds each item, and
 * slides the body after them. A pick-up notification assigns the nearest free arm and a drop
 * notification releases it. Update moves the body in x and z toward the held items. Sort and
 * life-lost notifications only fire animator triggers. Initialize must run before the first
 * pick-up or drop, because those handlers use occupiedArms without a null check.
 */
using System.Linq;
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace RalneLia.TrashGame
{
    public class Betamax : MonoBehaviour
    {
        [Header("Object Links")]
        [SerializeField] private RobotArm[]             arms;
        [SerializeField] private Animator               animator;

        [Header("Settings")]
        [SerializeField] private float                  betaMaxSpeed = 2f;
        [SerializeField] private float                  distanceTreshold = 3f;

        private readonly int                            TRIGGER_CORRECT_HASH = Animator.StringToHash("Correct");
        private readonly int                            TRIGGER_WRONG_HASH = Animator.StringToHash("Wrong");
        private readonly int                            TRIGGER_EXPLODE_HASH = Animator.StringToHash("Explode");
        /// <summary>
        /// Maps a finger ID to the arm serving it; only arms not already among the values are
        /// handed out, so an arm appears at most once.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, RobotArm>  occupiedArms;
        private Vector3                                 origPosition;

        private void Awake()
        {
            // Kept for its y, which Update holds fixed.
            origPosition = transform.position;
        }

        public void Initialize()
        {
            occupiedArms = new System.Collections.Generic.Dictionary<int, RobotArm>();
        }

        private void OnEnable()
        {
            Notifications.Instance.Register("Trash Item Picked Up", OnItemPickedUp);
            Notifications.Instance.Register("Trash Item Dropped", OnItemDropped);
            Notifications.Instance.Register("Trash Item Sorted", OnItemSorted);
            Notifications.Instance.Register("Trash life lost", OnLifeLost);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("Trash Item Picked Up", OnItemPickedUp);
            Notifications.Instance.Unregister("Trash Item Dropped", OnItemDropped);
            Notifications.Instance.Unregister("Trash Item Sorted", OnItemSorted);
            Notifications.Instance.Unregister("Trash life lost", OnLifeLost);
        }

        private void OnItemSorted(object payload)
        {
            bool success = (bool)payload;
            if(success)
                animator.SetTrigger(TRIGGER_CORRECT_HASH);
        }

        private void OnLifeLost(object payload)
        {
            animator.SetTrigger(TRIGGER_WRONG_HASH);
        }

        private void OnItemPickedUp(object payload)
        {
            var data = (TrashItem.ItemPickupData)payload;

            // A finger that already has an arm gets no second one; if every arm is taken,
            // FirstOrDefault returns null and the item gets no arm.
            if(!occupiedArms.ContainsKey(data.FingerID))
            {
                //sort arms by distance to data.Item and find first which is not contained in occupiedArms
                var freeArm = arms.OrderBy(arm => Vector3.SqrMagnitude(data.Item.transform.position-arm.transform.position))
                                    .FirstOrDefault(arm => !occupiedArms.Values.Contains(arm));
                if(freeArm != null)
                {
                    freeArm.PickUpItem(data.Item);
                    occupiedArms.Add(data.FingerID, freeArm);
                }
            }
        }


        private void Update()
        {
            // occupiedArms is null until Initialize, so this guard lets Update run before a game
            // starts.
            if(occupiedArms != null && occupiedArms.Any())
            {
                Vector3 pos = Vector3.zero;
                int arms = 0;
                foreach(var arm in occupiedArms.Values)
                {
                    if(arm.target != null)
                    {
                        pos += arm.target.transform.position;
                        arms++;
                    }
                }

                // Arms whose target was cleared are skipped; if none remain, the body stays put
                // and there is no division by zero.
                if(arms == 0) return;

                pos /= arms;
                pos = pos.With(y:origPosition.y);
                var dir = pos - transform.position;

                // Trace with one arm, the body at x 0, the item at x 5 and a threshold of 3: dir
                // clamps to 3, so the body eases toward x 2 and settles 3 units from the item.
                // Closer than 3 units, pos minus dir is the current position. With two or more
                // arms dir is not clamped, so the goal is always the current position.
                if(occupiedArms.Count == 1)
                    dir = Vector3.ClampMagnitude(dir, distanceTreshold);

                // Using Time.deltaTime as the Lerp factor closes that fraction of the remaining
                // gap each frame.
                transform.position = Vector3.Lerp(transform.position, pos-dir, Time.deltaTime);
            }
        }

        private void OnItemDropped(object payload)
        {
            var data = (TrashItem.ItemPickupData)payload;

            if(occupiedArms.ContainsKey(data.FingerID))
            {
                occupiedArms[data.FingerID].DropItem();
                occupiedArms.Remove(data.FingerID);
            }
        }

    }
}
