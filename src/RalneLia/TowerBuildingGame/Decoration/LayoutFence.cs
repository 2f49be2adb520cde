/*
 * Builds one or two fences for a wall space from a FenceChoice. CreateFence clones the plank and
 * both side anchors under the given parent, then Layput enables the chosen fence prefabs on those
 * anchors. With two fences, the left one grows leftward and the right one rightward, and the plank
 * is stretched between their nails. With one fence the plank is hidden, and the fence is shifted
 * so its collider meets the edge it starts from, then grows inward. The fences created are
 * returned.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration {
    public class LayoutFence : MonoBehaviour {

        /// <summary>
        /// In WoodFenceTemplate, only spaces wider than twoFenceMinimumSize may get two fences, and
        /// oneFenceMinimumSize sets that template's collider width.
        /// </summary>
        public float twoFenceMinimumSize;
        public float oneFenceMinimumSize;

        public VariableFenceScaler leftFence;
        public VariableFenceScaler rightFence;
        public FencePlank fencePlank;

        public Transform leftParent;
        public Transform rightParent;

        /// <summary>
        /// In play mode the copy goes through DecorationController. Outside play mode, for example
        /// from an editor context menu, Unity's Instantiate is used with instantiateInWorldSpace
        /// false.
        /// </summary>
        private VariableFenceScaler InstantiateFence(VariableFenceScaler obj, Transform parent, bool v) {
            if (Application.isPlaying) {
                return DecorationController.Instance.Instantiate< VariableFenceScaler>( obj, parent, false);
            }
            return Instantiate<VariableFenceScaler>( obj, parent,false);
        }

        internal VariableFenceScaler[] CreateFence(Bounds space, FenceChoice fenceChoice, Transform fenceParent) {
            var choicedFencePlank = DecorationController.Instance.Instantiate<FencePlank>(this.fencePlank, fenceParent, false);
            var leftParent = DecorationController.Instance.Instantiate<Transform>(this.leftParent, fenceParent, false);
            var rightParent = DecorationController.Instance.Instantiate<Transform>(this.rightParent, fenceParent, false);

            return Layput( space, fenceChoice, choicedFencePlank, leftParent, rightParent);
        }

        public VariableFenceScaler[] Layput(Bounds space, FenceChoice fenceChoice, FencePlank plank, Transform leftSideParent, Transform rightSideParent) {

            VariableFenceScaler fence1 = null;
            VariableFenceScaler fence2 = null;
            // FromLeft puts choice.fence1 on the left anchor; any other placement puts it on the
            // right anchor. A second fence, if chosen, takes the other side. Inside this method,
            // fence1 always means the left fence and fence2 the right.
            if (fenceChoice.placement == FenceChoice.Placement.FromLeft) {
                fence1 = EnableFence(fenceChoice.fence1, leftSideParent);
                if (fenceChoice.count == FenceChoice.Count.Two) {
                    fence2 = EnableFence(fenceChoice.fence2, rightSideParent);
                }
            } else {
                fence2 = EnableFence(fenceChoice.fence1, rightSideParent);
                if (fenceChoice.count == FenceChoice.Count.Two) {
                    fence1 = EnableFence(fenceChoice.fence2, leftSideParent);
                }
            }

            // Both sides exist only when count is Two and neither chosen fence is NONE.
            if (fence1 && fence2) {
                fence1.direction = VariableFenceScaler.Direction.left;
                fence1.DoLayout(space);

                fence2.direction = VariableFenceScaler.Direction.right;
                fence2.DoLayout(space);

                // The plank is laid out after both fences, so it reads their nails as they end up.
                plank.leftFence = fence1;
                plank.rightFence = fence2;
                plank.DoLayout();
                plank.gameObject.SetActive(true);

                return new VariableFenceScaler[] { fence1, fence2 };

            } else {

                plank.gameObject.SetActive(false);
                // choice.fence1 must not be NONE, or no fence exists here and the lines below
                // throw.
                var fence = fence1 ?? fence2;
                Vector3 translate;
                if (fenceChoice.placement == FenceChoice.Placement.FromLeft) {
                    // Moves the fence by the gap between its collider's left edge and the space's
                    // left edge: with collider min x 0.5 and space min x 0, it moves 0.5 to the
                    // left. FromRight aligns the right edges instead and then grows leftward.
                    translate = (fence.collider.bounds.min - space.min);
                    fence.transform.Translate(Vector3.left * translate.x);
                    fence.direction = VariableFenceScaler.Direction.right;
                } else {
                    translate = (fence.collider.bounds.max - space.max);
                    fence.transform.Translate(Vector3.left * translate.x);
                    fence.direction = VariableFenceScaler.Direction.left;
                }

                fence.DoLayout(space);
                return new VariableFenceScaler[] { fence };

            }

        }

        /// <summary>
        /// Left and LeftFlipped clone the left prefab, Right and RightFlipped the right one, and
        /// NONE returns null. Flipped variants are mirrored by a -1 x scale. Every fence is placed
        /// at its anchor's origin and activated.
        /// </summary>
        private VariableFenceScaler EnableFence(FenceChoice.Fences fence, Transform parent) {
            VariableFenceScaler fencePick = null;
                if (fence == FenceChoice.Fences.Left || fence == FenceChoice.Fences.LeftFlipped) {
                    fencePick = InstantiateFence(this.leftFence, parent, false);
                }
                if (fence == FenceChoice.Fences.Right|| fence == FenceChoice.Fences.RightFlipped) {
                    fencePick = InstantiateFence(this.rightFence, parent, false);
                }

                if (fencePick) {

                    if( fence == FenceChoice.Fences.RightFlipped || fence == FenceChoice.Fences.LeftFlipped) {
                        fencePick.transform.localScale = new Vector3(-1, 1, 1);
                    }

                    fencePick.gameObject.SetActive(true);
                    fencePick.transform.localPosition = Vector3.zero;
                }
            return fencePick;
        }

    }
}
