/*
 * Tags a box collider with the kind of decoration space it marks and, for facilitators, which kind
 * of facilitator it is.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class DecorationCollider : MonoBehaviour
    {

        public DecorationCollider.ColliderTypes ColliderType;
        public DecorationCollider.FacilitatorTypes FacilitatorType;

        public BoxCollider2D collider;

        /// <summary>
        /// Flag values combine bitwise; WallAndSide equals 3, so it matches both walls and sides.
        /// </summary>
        [System.Flags]
        public enum ColliderTypes
        {
            NONE = 0,
            WallCollider = 1,
            SideCollider = 2,
            Facilitator = 4,
            WallAndSide = WallCollider | SideCollider
        }
        public enum FacilitatorTypes
        {
            NONE,
            Fence,
        }

        /// <summary>
        /// Copies the renderer's world-space bounds size into the collider size and leaves its
        /// offset unchanged.
        /// </summary>
        internal void UpdateColliderBounds(SpriteRenderer renderer)
        {
            collider.size = renderer.bounds.size;
        }
    }
}
