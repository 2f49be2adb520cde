/*
 * Moves this object up and down to follow a growing tower, easing from its current height to a
 * target height. While the component is enabled, notifications set the target: a new block sets it
 * just below that block's height, a float payload sets it directly, and a reset snaps back to the
 * start. Update moves the timer from 0 to 1, maps it through the animation curve and interpolates
 * y. MaxTop keeps the latest target height.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class TowerMoveCamera : MonoBehaviour
    {
        [SerializeField] private Transform gameViewButtomPosition;
        [SerializeField] private Camera camera;
        [SerializeField] private AnimationCurve moveCurve;
        [SerializeField] private float speed = 1;
        [SerializeField] private float moveOffset;
        public Transform transform;

        public float MaxTop { get; private set; }
        public Vector3 InitialGamePosition { get; private set; }

        private float animatingFrom;
        private float animatingTo;
        private float timer;

        private void OnEnable()
        {
            Notifications.Instance.Register("NewBlockSpawned", NewBlock);
            Notifications.Instance.Register("Resetting tower game", ResetCamera);
            Notifications.Instance.Register("move camera to position", CameraMove);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("NewBlockSpawned", NewBlock);
            Notifications.Instance.Unregister("Resetting tower game", ResetCamera);
            Notifications.Instance.Unregister("move camera to position", CameraMove);
        }

        private void Awake()
        {
            transform = GetComponent<Transform>();

            SetStartingPosition();
        }

        private void Start()
        {
            // The start height is set in Awake. Start only moves the object there.
            transform.position = InitialGamePosition;

            animatingFrom = animatingTo = InitialGamePosition.y;

            // A timer of 1 or more means the camera is idle, because Update animates only while
            // the timer is below 1.
            timer = 1;
        }

        private void SetStartingPosition()
        {
            // The orthographic size is half the view height, so the bottom edge of the view lines
            // up with the marker. For example, a marker at y -5 with a size of 5 gives a start y
            // of 0.
            float distanceToCorner = camera.orthographicSize;
            var position = transform.position;
            position.y = gameViewButtomPosition.position.y + distanceToCorner;

            InitialGamePosition = position;
        }

        private void Update()
        {
            if (timer < 1)
            {
                float animationFrame = moveCurve.Evaluate(timer);

                var position = transform.position;
                position.y = Mathf.Lerp(animatingFrom, animatingTo, animationFrame);
                transform.position = position;

                // Speed scales how fast the timer advances. With a speed of 2, a move takes half a
                // second.
                timer += Time.deltaTime * speed;
            }
        }

        private void ResetCamera(object payload)
        {
            timer = 1;
            transform.position = InitialGamePosition;
            MaxTop = transform.position.y;
        }

        private void NewBlock(object payload)
        {
            BuildingBlock buildingBlock = (BuildingBlock) payload;
            animatingTo = buildingBlock.transform.position.y - moveOffset;
            // For example, a block at y 3 with an offset of 5 gives -2, which is raised back to
            // the start height of 0.
            animatingTo = Mathf.Max(animatingTo, InitialGamePosition.y);
            // The move starts from the current height, so a new target during a move continues
            // without a jump.
            animatingFrom = transform.position.y;
            timer = 0;
            MaxTop = animatingTo;
        }

        private void CameraMove(object payload)
        {
            // The payload must be a boxed float. Any other type makes the unboxing cast throw.
            float height = (float) payload;
            animatingTo = height;
            animatingFrom = transform.position.y;
            timer = 0;
            MaxTop = animatingTo;
        }
    }
}
