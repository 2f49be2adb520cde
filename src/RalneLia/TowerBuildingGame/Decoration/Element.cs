using System.Linq;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class Element : MonoBehaviour
    {
        [SerializeField] Themes theme;
        [SerializeField] public DecorationCollider decorationCollider;

        [SerializeField] Bounds localBounds;
        [SerializeField] SpriteRenderer[] renderes;
        [SerializeField] public SpriteRenderer mainRenderer;

        /// <summary>
        /// The bounds are used by the DecorationTemplates to determine if they fit in the very narrow space of tower's edges.
        /// If we need to diagnose discrepancies between the time of design time and what the bounds can be we need to check 
        /// AMong other cases: instantiation, serialization
        /// </summary>
        public Bounds LocalBounds
        {
            get
            {
                return this.localBounds;
            }
        }

        public Bounds WorldBounds
        {
            get
            {
                // Only the centre is transformed. The size is kept as stored, so rotation and
                // scale of the transform are not reflected in these world bounds.
                return new Bounds(transform.TransformPoint(LocalBounds.center), LocalBounds.size);
            }
        }

        /// <summary>
        /// This method is only relevant for SET DECORATION TEMPLATES, some DecorationTemplates comprize only two objects: left and right edge, 
        /// since we only consider these two objects, we need to move the renderQueue between them to ensure that clipping doesnt occur.
        /// </summary>
        internal void SetSortingOrder(int sortingOrder)
        {
            foreach(var renderer in renderes)
            {
                renderer.sortingOrder = sortingOrder;
            }
        }

        [ContextMenu("Calculate bounds")]
        public void CalculateBounds()
        {
            // The method returns early when there are no renderers, so the previously stored
            // bounds and collider size stay unchanged.
            if(renderes == null || !renderes.Any())
            {
                return;
            }
            var baseRenderer = renderes.FirstOrDefault();

            if(baseRenderer == null)
            {
                return;
            }

            var bounds = baseRenderer.bounds;

            foreach(var renderer in renderes)
            {
                // The first renderer is encapsulated again, which is harmless because its bounds
                // are already included.
                bounds.Encapsulate(renderer.bounds);
            }

            // The renderer bounds are in world space. The centre is converted to local space but
            // the size is kept in world units, which assumes the transform has unit scale.
            localBounds = new Bounds(transform.InverseTransformPoint(bounds.center), bounds.size);

            if (decorationCollider)
            {
                // The collider is fitted to the same local bounds, so overlap checks match the
                // drawn sprites.
                decorationCollider.collider.offset = localBounds.center;
                decorationCollider.collider.size = localBounds.size;
            }
        }
    }
}
