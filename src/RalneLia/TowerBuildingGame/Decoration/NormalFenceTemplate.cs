/*
 * Places a fence along the bottom of a wall space, optionally adds bushes to it and reports a
 * facilitator collider. CanDecorate creates a fence, reuses it across calls, tests it against the
 * wall colliders and then hides it. Populate shows that same fence, so CanDecorate must run first.
 * Populate then clears it, so the next CanDecorate takes a new item from the provider.
 */
using UnityEngine;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.Plugin.Backend;
using System.Linq;

namespace RalneLia.TowerBuildingGame.Decoration {
    public class NormalFenceTemplate : DecorationTemplate {

        [SerializeField] private ObjectProvider fenceProvider;
        [SerializeField] private BushDecorator bushDecorator;
        [SerializeField] private DecorationCollider fenceFacilitatorCollider;

        SpriteRenderer selectedRenderer;
        Element selectedFence;
        Transform parent;

        private void Start() {
            parent = new GameObject("fence parent").transform;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders) {

            // A fence is created only when none is pending, so failed checks move the same one
            // instead of instantiating another.
            if (selectedFence == null) {
                this.selectedFence = DecorationController.Instance.Instantiate(fenceProvider.GetNextItem(), parent, false);
                this.selectedRenderer = this.selectedFence.GetComponentInChildren<SpriteRenderer>();
            }
            Vector3 pos = wallspace.center;
            pos.y = wallspace.min.y;
            selectedFence.transform.position = pos;
            // The sprite overhangs the space by 0.1 on each side, while the test box below is 0.1
            // narrower on each side. For a width of 3, that gives a 3.2 sprite and a 2.8 box, so
            // touching neighbours do not count as hits.
            this.selectedRenderer.size = new Vector2(wallspace.size.x + 0.2f, selectedRenderer.size.y);

            Bounds collisionBounds = new Bounds(
                this.selectedRenderer.bounds.center,
                new Vector3(wallspace.size.x - 0.2f, this.selectedRenderer.bounds.size.y - 0.2f));
            var intersection = colliders.wallColliders
                .Any(o => o.collider.bounds.Intersects(collisionBounds));
            // Stays hidden until Populate, so a rejected space shows nothing.
            this.selectedFence.gameObject.SetActive(false);

            return !intersection;
        }

        public override void Populate(Bounds space) {
            this.selectedFence.gameObject.SetActive(true);
            if (this.bushDecorator) {
                bushDecorator.Populate( space, selectedFence.transform);
            }

            DecorationCollider block = DecorationController.Instance
                .Instantiate<DecorationCollider>( fenceFacilitatorCollider, parent);
            block.collider.size = new Vector2( space.size.x, block.collider.size.y);
            block.transform.position = this.selectedFence.transform.position;

            Notifications.Instance.Dispatch( "new decoration collider placed", block);

            this.selectedFence = null;
        }
    }
}
