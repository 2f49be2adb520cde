/*
 * Scatters bushes and similar props along a horizontal strip. On each new game it records the
 * tower base width and builds a probability policy over the configured pools; the policy's
 * selection callback counts picks per pool. Populate derives an item count from the strip's width
 * relative to the base and from a random roll. It then asks the policy repeatedly for a pool that
 * is under its cap and fits the strip, placing each item at a random spot clamped inside the
 * strip. Populate depends on a prior BeginPlayNewGame, because that sets both maxWidth and policy.
 */
using System.Collections.Generic;
using System.Linq;
using MidaVel.GameTemplate.Probablity;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class BushDecorator : MonoBehaviour
    {
        [SerializeField]
        private ProbabilityPolicySettings policySettings;

        [SerializeField]
        private AnimationCurve positioningCurve;

        [SerializeField]
        private AnimationCurve itemCountRange;

        [SerializeField]
        private AnimationCurve itemCountProbability;

        [SerializeField]
        private ObjectPool[] objectPools;

        private ProbabilityPolicy<ObjectPool> policy;

        private float maxWidth;

        /// <summary>
        /// Picks per pool within the current Populate call; it is reset at the start of each call.
        /// </summary>
        private Dictionary<ObjectPool, int> instanceCount = new Dictionary<ObjectPool, int>();

        private void OnEnable()
        {
            Notifications.Instance.Register("BeginPlayNewGame", this.OnBeginPlayNewGame);
        }

        private void OnDisable()
        {
            Notifications.Instance.Unregister("BeginPlayNewGame", this.OnBeginPlayNewGame);
        }

        private void OnBeginPlayNewGame(object payload)
        {
            maxWidth = TowerBase.Bounds.size.x;
            this.CreateProbabilityPolicy();
        }

        private void CreateProbabilityPolicy()
        {
            var dropDownTrigger = objectPools.Select(pool => new DefaultPolicyTrigger<ObjectPool>()
            {
                target = pool,
                probabilityCurve = pool.curve,
                OnWasSelected = driver =>
                {
                    // The dictionary indexer needs the key to exist already, which
                    // ResetInstanceCount ensures before any selection.
                    instanceCount[pool]++;
                }
            });
            this.policy = new ProbabilityPolicy<ObjectPool>(policySettings, dropDownTrigger.ToArray());
        }

        public void Populate(Bounds space)
        {
            this.Populate(space, transform);
        }

        public void Populate(Bounds space, Transform parent)
        {
            this.ResetInstanceCount();
            // A strip 3 wide on a base 6 wide gives a ratio of 0.5.
            float ratioOfSpace = space.size.x / maxWidth;
            // Adding 0.5 before truncating rounds to the nearest integer, e.g. a curve value of
            // 4.3 gives 4.
            var itemCountRange = (int)(this.itemCountRange.Evaluate(ratioOfSpace) + 0.5f);
            var relativeItemCount = itemCountProbability.Evaluate(Random.value);

            // A random curve value of 0.6 with a range of 4 gives 2.4 + 0.5, truncated to 2 items.
            var itemCount = (int)(relativeItemCount * itemCountRange + 0.5f);

            for (int i = 0; i < itemCount; i++)
            {
                System.Func<ObjectPool, bool> predicate = (pool) =>
                {
                    // A pool qualifies only while it is under its instance cap and its widest item
                    // fits in the strip.
                    return instanceCount[pool] < pool.maxInstanceCount &&
                        space.size.x >= pool.RequiredSize;
                };

                // Null means no pool qualifies. That iteration spawns nothing, so fewer items than
                // itemCount may appear.
                ObjectPool decorationObjectPool = policy.Enumerate(predicate);
                if (decorationObjectPool != null)
                {
                    this.SpawnItem(space, decorationObjectPool, parent);
                }
            }
        }

        private void ResetInstanceCount()
        {
            foreach (var pool in objectPools)
            {
                this.instanceCount[pool] = 0;
            }
        }

        /// <summary>
        /// The position is measured from the strip's left edge and clamped so the item's half-width
        /// stays inside. In a strip 4 wide with extents of 0.5, a position of 0.2 moves to 0.5 and
        /// a position of 3.8 moves to 3.5.
        /// </summary>
        private void SpawnItem(Bounds space, ObjectPool pool, Transform parent)
        {
            var bush = DecorationController.Instance.Instantiate(pool.objectProvider.GetNextItem(), parent, true);

            var bounds = bush.LocalBounds;

            var relativePosition = positioningCurve.Evaluate(Random.value);
            var position = space.size.x * relativePosition;

            var overlap = bounds.extents.x - position;
            if (overlap > 0)
            {
                position += overlap;
            }

            var maxPosition = bounds.extents.x + position;

            overlap = maxPosition - space.size.x;
            if (overlap > 0)
            {
                position -= overlap;
            }

            // The y and z values come from space.min, so each item sits at the bottom of the
            // strip.
            var targetPosition = space.min;
            targetPosition.x += position;

            bush.transform.position = targetPosition;

            // The integer Random.Range excludes its upper bound, so the +1 makes sortOrderRange.y
            // reachable.
            var sortOrder = Random.Range((int)pool.sortOrderRange.x, (int)pool.sortOrderRange.y + 1);
            bush.SetSortingOrder(sortOrder);
        }
    }
}
