/*
 * Serializable pool entry that pairs an object provider with a selection curve, a sorting order
 * range and an instance cap.
 */
using MidaVel.GameTemplate.Probablity;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    [System.Serializable]
    public class ObjectPool
    {
        /// <summary>
        /// Width of the provider's largest bounds; BushDecorator picks the pool only for strips at
        /// least this wide.
        /// </summary>
        public float RequiredSize
        {
            get
            {
                return objectProvider.MaxBounds().size.x;
            }
        }

        public ObjectProvider objectProvider;
        public ProbabilityCurve curve;
        public Vector2 sortOrderRange;
        public int maxInstanceCount;
    }
}
