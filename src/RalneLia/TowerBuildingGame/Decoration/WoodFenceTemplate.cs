/*
 * Decorates a wall space with a wooden fence. Start sizes the template's collider to the one-fence
 * minimum, and CanDecorate accepts a space only when that collider lies within it. Populate draws
 * a random FenceChoice and builds the fences through LayoutFence under a new object at the space's
 * centre. It then spawns a facilitator collider covering all fences and lets the bush decorator
 * fill the same area.
 */
using System.Linq;

using UnityEngine;

using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.Plugin.Backend;

namespace RalneLia.TowerBuildingGame.Decoration {

    public class WoodFenceTemplate : DecorationTemplate {

        [SerializeField] private DecorationCollider fenceFacilitatorCollider;
        [SerializeField] private LayoutFence fenceLayouter;
        [SerializeField] private BushDecorator fenceBushDecorator;

        private Transform parent;

        void Start() {
            parent = new GameObject("Fence decorations").transform;
            SetRequiredBounds();
        }

        private void SetRequiredBounds() {
            Vector2 colliderSize = this.decorationCollider.collider.size;
            // The extra 0.01 makes the collider just wider than the minimum a single fence needs.
            colliderSize.x = this.fenceLayouter.oneFenceMinimumSize + 0.01f;
            this.decorationCollider.collider.size = colliderSize;
        }

        public override bool CanDecorate(Bounds wallspace, DecorationColiderCollection colliders) {
            Bounds bounds = this.decorationCollider.collider.bounds;
            // Testing both corners of an axis-aligned box means full containment; the other
            // colliders passed in are not consulted.
            bool inside = wallspace.Contains(bounds.min) && wallspace.Contains(bounds.max);
            return inside;
        }

        public override void Populate( Bounds space) {
            FenceChoice choice;
            // Spaces up to twoFenceMinimumSize wide always get one fence; wider ones may get two.
            if (space.size.x > this.fenceLayouter.twoFenceMinimumSize) {
                //two fences
                choice = GetFenceChoice(2);
            } else {
                //one fence
                choice = GetFenceChoice(1);
            }

            Transform fenceParent = new GameObject( "fence").transform;
            fenceParent.SetParent(parent);
            fenceParent.position = space.center;
            var fences = fenceLayouter.CreateFence( space, choice, fenceParent);

            if ( fences.Any()) {
                var fence1 = fences.ElementAt(0);
                var fence2 = fences.ElementAtOrDefault(1);

                // The facilitator spans the union of the fence colliders as VariableFenceScaler
                // left them.
                var colliderbBounds =  fence1.GetComponent<BoxCollider2D>().bounds;
                if (fence2) {
                    colliderbBounds.Encapsulate(fence2.GetComponent<BoxCollider2D>().bounds);
                }
                var block = DecorationController.Instance.Instantiate< DecorationCollider>( fenceFacilitatorCollider, parent, false);
                block.transform.position = colliderbBounds.center;
                // Zeroing the offset centres the collider on the block's position, which is the
                // union's centre.
                block.collider.offset = Vector3.zero;
                block.collider.size = colliderbBounds.size;

                Notifications.Instance.Dispatch("new decoration collider placed", block);

                this.fenceBushDecorator.Populate( colliderbBounds, fenceParent);
            }


        }

        /// <summary>
        /// Is an expression of the choice to be made.
        /// </summary>
        /// <returns>count, fences, placement</returns>
        public FenceChoice GetFenceChoice(int availableCount) {

            // With int arguments Random.Range excludes its upper end. An availableCount of 1
            // always gives One, 2 gives One or Two at 1/2 each, and 3 or more reaches the repeated
            // Two, for a 2/3 chance of two fences.
            FenceChoice.Count[] option = new FenceChoice.Count[] {
                FenceChoice.Count.One,
                FenceChoice.Count.Two,
                FenceChoice.Count.Two,  //two items have more possibilities..
            };
            FenceChoice.Fences[] fenceOptions = new FenceChoice.Fences[] {
                FenceChoice.Fences.Left,
                FenceChoice.Fences.Right,
                FenceChoice.Fences.LeftFlipped,
                FenceChoice.Fences.RightFlipped,
            };
            FenceChoice.Placement[] placementOptions = new FenceChoice.Placement[] {
                FenceChoice.Placement.FromLeft,
                FenceChoice.Placement.FromRight,
            };
            // The two fences are drawn independently, so they may match, and NONE is never drawn,
            // so LayoutFence always gets a real first fence.
            FenceChoice choice = new FenceChoice {
                count = option[UnityEngine.Random.Range(0, Mathf.Min(availableCount, option.Length))],
                fence1 = fenceOptions[UnityEngine.Random.Range(0, fenceOptions.Length)],
                fence2 = fenceOptions[UnityEngine.Random.Range(0, fenceOptions.Length)],
                placement = placementOptions[UnityEngine.Random.Range(0, placementOptions.Length)],
            };

            return choice; 
        }

    }
}
