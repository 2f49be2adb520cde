/*
 * Tops a castle wall space with a fence element, merlons on that element and a collider above it.
 * Start sets this template's collider width just over the widest fence element the provider holds.
 * Populate picks an element by the shared wall block index and stretches its sprite across the
 * space. It then hands the sprite's bounds to the merlon decorator and announces a facilitator
 * collider sized to the stretched sprite.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;

namespace RalneLia.TowerBuildingGame.Decoration {
    public class CastleFenceMerlon: DecorationTemplate {


        [SerializeField] private ObjectProvider fenceProvider;
        [SerializeField] private DecorationCollider fenceFacilitatorCollider;
        [SerializeField] private BushDecorator merlonDecorator;
        Transform parent;

        void Start() {
            parent = new GameObject("Fence decorations").transform;
            parent.SetParent( parent);
            SetRequiredBounds();
        }

        private void SetRequiredBounds() {
            Vector2 colliderSize = this.decorationCollider.collider.size;
            colliderSize.x = this.fenceProvider.MaxBounds().size.x + 0.01f;
            this.decorationCollider.collider.size = colliderSize;
        }

        public override void Populate( Bounds space) {

            // Wraps the shared wall block index into the provider's range, so index 7 with 3
            // elements picks element 1.
            int index = BuildingBlockDecorator.wallBlockIndex % fenceProvider.elements.Length;
            var go = fenceProvider.elements[index];
            var merlon = DecorationController.Instance.Instantiate<Element>(go, parent);

            //correct the fence  to be on top.

            Vector3 c = space.center;
            // The element's centre goes to the top edge of the space, centred horizontally.
            c.y = space.max.y;
            merlon.transform.position = c;
            var sr = merlon.GetComponentInChildren<SpriteRenderer>();
            Vector2 bounds = sr.size;
            bounds.x = space.size.x;
            sr.size = bounds;
            //fit it

            //add merlons on top.
            merlonDecorator.Populate(sr.bounds, parent);

            var facilitator = DecorationController.Instance
                .Instantiate<DecorationCollider>(fenceFacilitatorCollider, parent);
            // The facilitator takes the stretched sprite size, with its width set to the space's
            // width, and is placed at the fence element's position.
            facilitator.collider.size = bounds.With( width: space.size.x);
            facilitator.transform.position = merlon.transform.position;

            Notifications.Instance.Dispatch("new decoration collider placed", facilitator);
        }

    }
}
