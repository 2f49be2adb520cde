/*
 * Moves a transporter upward as the tower grows and keeps one arm following the current block. It
 * is driven entirely by four notifications that are registered while the component is enabled.
 * prevPosition holds the height the transporter last tweened toward, so each placed block stacks
 * its height on that target even if an earlier tween is still running. On a new game or a placed
 * block, the old arm is disposed and a fresh copy of the hidden arm template is spawned to follow
 * the block. Game over disposes the arm and lifts the transporter above prevPosition. Reset snaps
 * it back to where it stood in Awake.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class BlockTransporterGraphics : MonoBehaviour
    {
        [Header("Animation Settings")]
        [SerializeField]
        private float transitionDuration;
        [SerializeField]
        private AnimationCurve transitionCurve;

        [Header("Object Links")]
        [SerializeField]
        private BlockTransporterArm armTemplate;

        [Header("Object Placement Settings")]
        [SerializeField]
        private Vector3 armRailOffset;


        /// <summary>
        /// Position captured in Awake; Reset returns the transporter here.
        /// </summary>
        private Vector3 startPositon;
        private BlockTransporterArm currentArm;
        private Vector3 prevPosition;
        /// <summary>
        /// Tween currently moving the transporter; it is stopped before a new one starts, so two
        /// tweens don't drive the transform at once.
        /// </summary>
        private Coroutine animationInProgress = null;
        /// <summary>
        /// Only increases, giving each spawned arm a distinct name across games.
        /// </summary>
        private int count;

        private void Awake()
        {
            startPositon = transform.position;
            prevPosition = startPositon;
        }

        private void OnEnable()
        {
            // Tweens start from wherever the transporter is when it is enabled, not from the Awake
            // position.
            prevPosition = transform.position;
            // The template stays hidden so that only its instantiated copies are visible.
            armTemplate.gameObject.SetActive(false);
            CameraHelper.GetWorldCameraBounds();
            Notifications.Instance.Register("Resetting tower game", Reset);
            Notifications.Instance.Register("NewGameStarted", NewGameStarted);
            Notifications.Instance.Register("TowerGameOver", this.GameOver);
            Notifications.Instance.Register("NewBlockSpawned", this.NewBlockPlaced);

        }

        private void OnDisable()
        {
            // Unregisters the same handler delegates, so a disabled transporter gets no callbacks.
            Notifications.Instance.Unregister("Resetting tower game", Reset);
            Notifications.Instance.Unregister("NewGameStarted", NewGameStarted);
            Notifications.Instance.Unregister("TowerGameOver", this.GameOver);
            Notifications.Instance.Unregister("NewBlockSpawned", this.NewBlockPlaced);
        }

        private void Reset(object payload)
        {
            transform.position = startPositon;
            prevPosition = startPositon;
        }

        private void GameOver(object payload)
        {
            if (currentArm != null)
            {
                currentArm.Dispose();
            }
            // Lifts by half the camera's orthographic size, e.g. a size of 5 gives 2.5 units above
            // the last target. prevPosition itself is not changed.
            Vector3 newPosition = prevPosition + (Vector3.up * Camera.main.orthographicSize * 0.5f);
            if (animationInProgress != null)
            {
                // The tween runs on CoroutineRunner, so it has to be stopped there rather than on
                // this component.
                CoroutineRunner.Instance.StopCoroutine(animationInProgress);
            }
            animationInProgress = Tween.TweenToPosition(transform, newPosition, transitionDuration, transitionCurve, null);
        }

        private void SpawnArm(BuildingBlock block)
        {
            // The arm is parented to the transporter, so it rides along while the transporter
            // tweens upward.
            var blockTransporterArm = Instantiate(armTemplate.gameObject, transform).GetComponent<BlockTransporterArm>();
            // The pre-increment names the first arm "Arm for Block 1".
            blockTransporterArm.name = "Arm for Block " + ++count;
            blockTransporterArm.gameObject.SetActive(true);
            blockTransporterArm.SetFollowTarget(block.transform);

            currentArm = blockTransporterArm;
        }

        private void NewGameStarted(object payload)
        {
            // A payload of any other type gives null here and is rejected.
            var game = payload as TowerBuildingGameController;
            if (game == null)
            {
                Debug.LogError("Payload must be of type " + typeof(TowerBuildingGameController));
                return;
            }

            if (currentArm != null)
            {
                currentArm.Dispose();
            }

            SpawnArm(game.GetCurrentBlock());
        }

        private void NewBlockPlaced(object payload)
        {
            var block = payload as BuildingBlock;
            // Unity's bool conversion also treats a destroyed block as missing.
            if (!block)
            {
                Debug.LogError("payload must be of type: " + typeof(BuildingBlock));
                return;
            }

            // The new target is the previous target plus the block height, e.g. a target y of 3
            // and a block 1.5 high give 4.5.
            Vector3 newPosition = prevPosition + (Vector3.up * block.GetBounds().size.y);
            if (animationInProgress != null)
            {
                CoroutineRunner.Instance.StopCoroutine(animationInProgress);

            }
            animationInProgress = Tween.TweenToPosition(transform, newPosition, transitionDuration, transitionCurve, null);
            // Storing the target rather than the mid-tween position keeps the height stacking
            // correct when blocks arrive quickly.
            prevPosition = newPosition;

            if (currentArm != null)
            {
                currentArm.Dispose();
            }

            SpawnArm(block);
        }

    }
}
