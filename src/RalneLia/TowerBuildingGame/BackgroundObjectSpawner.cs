/*
 * Spawns decorative objects that cross the view horizontally while the main camera is inside a
 * zone around the spawner. Awake sizes the zone from the camera's visible width. Update starts or
 * stops a looping spawn coroutine as the camera enters or leaves. Each spawned object gets a
 * BackgroundObject that carries it to the mirrored side and destroys it on arrival. Optional fake
 * parallax ties an object's scale and speed to a random depth.
 */
using System.Collections;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class BackgroundObjectSpawner : MonoBehaviour
    {
        [SerializeField]
        private bool speedAffectsAnimation = false;

        [Header("Settings")]
        [SerializeField]
        private string label = "Spawner";
        [SerializeField]
        private float spawnHeightRange = 5;
        [SerializeField]
        private float horizontalPadding = 3;
        [SerializeField]
        private float preVisibilitySpawnRange = 3;

        [Space]
        [MinMax(0f, 5f)]
        [SerializeField]
        private MinMaxFloat spawnInterval = new MinMaxFloat(0.5f, 1.5f);
        [MinMax(0f, 5f)]
        [SerializeField]
        private MinMaxFloat speedRange = new MinMaxFloat(0.5f, 1.5f);

        [Space]
        [SerializeField]
        private bool fakeParallax = true;
        [MinMax(-1, 1)]
        [SerializeField]
        private MinMaxFloat depthRange = new MinMaxFloat(-1, 1);
        [SerializeField]
        private float depthScale = 1;
        [SerializeField]
        private bool depthAffectsScale = true;
        [SerializeField, ShowIf("depthAffectsScale", true)]
        private float minScale = 0.5f;
        [SerializeField, ShowIf("depthAffectsScale", true)]
        private float maxScale = 1.5f;

        [Space]
        [DrawSortingLayer]
        [SerializeField]
        private int[] sortingLayers = new int[1];

        [Header("Object Links")]
        [SerializeField]
        private GameObject[] prefabs = null;

        private const float DEFAULT_CROSS_TIME = 4;

        private readonly int ANIMATOR_SPEED_HASH = Animator.StringToHash("Speed");

        private Bounds bounds;
        private Bounds spawnBounds;

        private bool cameraInSpawnBounds;
        private IEnumerator spawnRoutine;

        private void Awake()
        {
            // The visible zone is centred on the spawner, with the camera's visible width plus
            // padding and a height of spawnHeightRange.
            bounds = new Bounds(transform.position, GetSpawnBounds());
            // The spawn zone reaches preVisibilitySpawnRange further down, and its centre is
            // lowered by half of that. Example: height 5 and range 3 give an 8-unit zone running
            // from 5.5 below the spawner to 2.5 above, so spawning starts while the camera is
            // still up to 3 units below the visible zone.
            spawnBounds = new Bounds(transform.position - Vector3.up * preVisibilitySpawnRange / 2f, bounds.size.With(y: bounds.size.y + preVisibilitySpawnRange));
        }

        private void Update()
        {
            // The camera's z is replaced by the spawner's, so only x and y decide containment; the
            // flag makes enter and exit each fire once per crossing.
            if (spawnBounds.Contains(Camera.main.transform.position.With(z: transform.position.z)))
            {
                if (!cameraInSpawnBounds)
                {
                    CameraEnter();
                    cameraInSpawnBounds = true;
                }
            }
            else if (cameraInSpawnBounds)
            {
                CameraExit();
                cameraInSpawnBounds = false;
            }
        }

        private void CameraEnter()
        {
            if (spawnRoutine != null)
                StopCoroutine(spawnRoutine);
            spawnRoutine = SpawnRoutine();
            StartCoroutine(spawnRoutine);
        }

        private void CameraExit()
        {
            if (spawnRoutine != null)
                StopCoroutine(spawnRoutine);
        }

        private void SpawnObject()
        {
            // dir 1 starts on the right edge and dir -1 on the left; the end point mirrors x, so
            // the object crosses to the other side.
            int dir = Random.Range(0f, 1f) > .5f ? 1 : -1;

            Vector3 startPos = GetSpawnPoint(dir);
            int prefabIndex = Random.Range(0, prefabs.Length);
            float speed = speedRange.GetRandomValue();

            GameObject spawn = Instantiate(prefabs[prefabIndex], transform);
            spawn.transform.position = transform.position + startPos;

            BackgroundObject backgroundObject = spawn.AddComponent<BackgroundObject>();

            SpriteRenderer sp = spawn.GetComponent<SpriteRenderer>();
            if (sp != null)
            {
                // Objects that start on the left, and so travel right, are flipped.
                if (dir < 0)
                    sp.flipX = true;

                int randomIndex = Random.Range(0, sortingLayers.Length);
                sp.sortingLayerID = sortingLayers[randomIndex];
            }

            Animator spawnAnimator = spawn.GetComponent<Animator>();
            if (spawnAnimator != null && speedAffectsAnimation)
                spawnAnimator.SetFloat(ANIMATOR_SPEED_HASH, speed);

            if (fakeParallax)
            {
                float randomDepth = depthRange.GetRandomValue() * depthScale;
                // Maps the scaled random value back onto 0..1, so depthScale cancels out; with
                // depthRange -1..1, a value of 0 gives depth 0.5.
                float depth = FloatExtensions.Map(randomDepth, depthRange.MinValue * depthScale, depthRange.MaxValue * depthScale, 0, 1);
                backgroundObject.Depth = depth;

                if (depthAffectsScale)
                {
                    // Higher depth gives a larger scale, and the random speed is replaced by one
                    // taken from depth, so speeds 0.5..1.5 at depth 0.5 give speed 1.
                    float scale = Mathf.Lerp(minScale, maxScale, depth);
                    spawn.transform.localScale *= scale;

                    speed = Mathf.Lerp(speedRange.MinValue, speedRange.MaxValue, depth);
                }
            }

            // The end point mirrors the start across the spawner's x. Duration is 4 / speed, so
            // speed 0.5 crosses in 8 seconds.
            backgroundObject.SetPath(transform.position + startPos.With(x: -startPos.x), DEFAULT_CROSS_TIME / speed, AnimationCurve.Linear(0, 0, 1, 1));
        }

        private Vector3 GetSpawnBounds()
        {
            // An orthographic camera sees orthographicSize * 2 * aspect units across; size 5 at
            // 16:9 gives about 17.8, and padding 3 makes 20.8.
            return Vector3.one.With(
                x: Camera.main.orthographicSize * Screen.width / Screen.height * 2f + horizontalPadding,
                y: spawnHeightRange,
                z: 1
            );
        }

        private Vector3 GetSpawnPoint(int dir)
        {
            float randomHeight = Random.Range(-bounds.extents.y, bounds.extents.y);
            return new Vector3(bounds.extents.x * dir, randomHeight, 0);
        }

        private IEnumerator SpawnRoutine()
        {
            // Runs until CameraExit or a new CameraEnter stops it, waiting a random interval
            // between spawns.
            while (true)
            {
                SpawnObject();
                yield return new WaitForSeconds(spawnInterval.GetRandomValue());
            }
        }
    }
}
