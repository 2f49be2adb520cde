/*
 * Moves a lift up the tower as blocks are added and stretches a sprite platform under it to match.
 * It listens for four notifications. NewBlockSpawned tweens the lift to the new block's height and
 * grows the platform by the same rise. PerfectHit only queues which animator trigger that next
 * move fires. TowerGameOver lifts the lift off screen and drops a figure onto the top block, and
 * the reset notification puts lift and platform back where Start found them. Start must have run
 * before any move, since it captures the base offset, start position and platform height.
 */
using System.Collections;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class LilliesLift : MonoBehaviour
    {
        
        [Space]
        [Header("Object Links")]
        [SerializeField] private Animator lilliAnimator;
        [SerializeField] private GameObject lillieOnBuildingPrefab;
        
        [SerializeField] private GameObject cranePlatformPrefab;
        
        [Header("Animation Settings")]
        [SerializeField] private float liftChangeDuration = 1f;
        [SerializeField] private AnimationCurve liftChangeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        [SerializeField] private AnimationCurve liftFinalChangeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        
        private readonly int LILLI_UP_HASH = Animator.StringToHash("Go Up");
        private readonly int LILLI_PERFECT_HIT_HASH = Animator.StringToHash("Perfect Hit");
        
        /// <summary>
        /// Vertical gap between the tower base and the lift, captured once in Start; every move
        /// keeps this same gap below the new block.
        /// </summary>
        private float offset;
        private Vector3 startPosition;
        
        private float startHeight;
        private Vector3 rendererStartPosition;

        
        /// <summary>
        /// Set by PerfectHit and cleared by the next NewBlockPlaced, so a perfect hit only changes
        /// the animation of the move that follows it.
        /// </summary>
        private bool perfectHitQueued;
        
        /// <summary>
        /// Most recent spawned block with non-zero width; the game-over figure is placed on its
        /// top.
        /// </summary>
        private BuildingBlock lastBlock;
        
        private SpriteRenderer cranePlatformRenderer;
        
        /// <summary>
        /// Figure spawned at game over, kept so ResetPosition can destroy it.
        /// </summary>
        private GameObject spawnFallLillie;
        
        private IEnumerator Start()
        {
            // Waits one frame so the camera corners and the tower base are read after other
            // objects have done their first-frame setup.
            yield return null;
            
            transform.position = CameraHelper.BottomLeft.With(z: transform.position.z);
            offset = TowerBase.Position.y - transform.position.y;
            startPosition = transform.position;

            cranePlatformRenderer = cranePlatformPrefab.GetComponent<SpriteRenderer>();
            // The platform height set on the prefab becomes the height restored on every reset.
            startHeight = cranePlatformRenderer.size.y;
            
            ChangeCranePlatformHeight(startHeight, false);
        }

        private void OnEnable()
        {
            Notifications.Instance.Register("PerfectHit", PerfectHit);
            Notifications.Instance.Register("TowerGameOver", GameOver);
            Notifications.Instance.Register("NewBlockSpawned", NewBlockPlaced);
            Notifications.Instance.Register("Resetting tower game", ResetPosition);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("PerfectHit", PerfectHit);
            Notifications.Instance.Unregister("TowerGameOver", GameOver);
            Notifications.Instance.Unregister("NewBlockSpawned", NewBlockPlaced);
            Notifications.Instance.Unregister("Resetting tower game", ResetPosition);
        }
        
        
        private void ResetPosition(object payload)
        {
            transform.position = startPosition;
            ChangeCranePlatformHeight(startHeight, false);
            if (spawnFallLillie != null)
            {
                Destroy(spawnFallLillie);
            }
        }
        
        private void PerfectHit(object payload)
        {
            perfectHitQueued = true;
        }
        
        private void NewBlockPlaced(object payload)
        {
            SoundManager.Instance.PlaySound("tower5");
            
            var blockToGoTo = payload as BuildingBlock;
            if (blockToGoTo == null)
            {
                Debug.LogError("payload must be of type: " + typeof(BuildingBlock));
            }


            //Move the lilly
            Vector3 target = transform.position.With(y: blockToGoTo.transform.position.y - offset);
            // Example: base at y = -3 and lift at y = -5 give offset 2, so a block at y = 4 sends
            // the lift to y = 2.
            Tween.TweenToPosition(transform, target, liftChangeDuration, liftChangeCurve);
            
            
            // The rise is measured from the position at this point and added to the platform
            // height, so the platform grows by the same amount the lift climbs.
            float difference = target.y - transform.position.y;
            ChangeCranePlatformHeight(difference);
            
            lilliAnimator.SetTrigger(perfectHitQueued ? LILLI_PERFECT_HIT_HASH : LILLI_UP_HASH);
            perfectHitQueued = false;

        
            // Blocks with zero width are not remembered, leaving the earlier block as the landing
            // spot for the final figure.
            if(blockToGoTo.GetBounds().size.x > 0f) {
                lastBlock = blockToGoTo;
            }
        }

        
        /// <summary>
        /// With onUpdate true the value is a change added to the current height; with false it is
        /// the absolute height to set. The width is always kept.
        /// </summary>
        private void ChangeCranePlatformHeight(float targetPosition, bool onUpdate = true)
        {
            if (onUpdate)
            {
                cranePlatformRenderer.size = new Vector2(cranePlatformRenderer.size.x,
                    cranePlatformRenderer.size.y + targetPosition);
            }
            else
            {
                cranePlatformRenderer.size = new Vector2(cranePlatformRenderer.size.x,
                    targetPosition);
            }

            
        }
        
        
        private void GameOver(object payload)
        {
            StartCoroutine(LiftOffAndLeaveLillieOnTower());
        }
        private IEnumerator LiftOffAndLeaveLillieOnTower()
        {
            // Grows the platform by the distance from the lift to 15 units above the camera's top
            // edge, the same height the tween below moves to.
            ChangeCranePlatformHeight(CameraHelper.TopLeft.y + 15f - transform.position.y);

            yield return Tween.TweenToPosition(transform, new Vector3(transform.position.x, CameraHelper.TopLeft.y + 15f), liftChangeDuration, liftFinalChangeCurve);

            yield return new WaitForSeconds(0.25f);

            var lastBlockBounds = lastBlock.GetBounds();
            // Center of the block's top face: bounds center plus half its height.
            var spawnPos = lastBlockBounds.center + (Vector3.up * lastBlockBounds.extents.y);
            var spawnFallLillie = Instantiate(lillieOnBuildingPrefab);
            spawnFallLillie.transform.position = spawnPos;
            // Parented to the lift so it moves with any later change of the lift's position.
            spawnFallLillie.transform.parent = transform;
            this.spawnFallLillie = spawnFallLillie;
        }
    }
}
