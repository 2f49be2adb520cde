/*
 * Fits a row of fence sticks and a railing into a horizontal space. DoLayout orders the sticks in
 * the fence's direction and keeps a minimum count. Beyond that it keeps each stick that fits
 * inside the bounds on that side. The railing is then stretched across the kept sticks, and the
 * box collider is resized to cover the sticks and the railing.
 */
using System.Linq;

using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration {

    public class VariableFenceScaler : MonoBehaviour {

        /// <summary>
        /// Left walks the sticks from the highest x down; right walks them from the lowest x up.
        /// </summary>
        public enum Direction {
            left = -1,
            right = 1,
        }

        public Direction direction;
        public new BoxCollider2D collider;
        public SpriteRenderer[] sticks;
        public SpriteRenderer railing;
        public float railingExtend;

        /// <summary>
        /// This many sticks in walking order are kept even when they don't fit.
        /// </summary>
        public int minimumFences;

        [ContextMenu("Do Layout")]
        public bool DoLayout() => DoLayout(this.collider.bounds);

        internal bool DoLayout(Bounds bounds) {
            if ((sticks == null) || sticks.Length == 0) return false;

            // set sticks
            foreach (var s in sticks) s.gameObject.SetActive(true);
            if (direction == Direction.left) {
                sticks = sticks.OrderByDescending(s => s.bounds.center.x).ToArray();
            } else {
                sticks = sticks.OrderBy(s => s.bounds.center.x).ToArray();
            }

            SpriteRenderer lastActive = null;
            int count = 0;
            foreach (var item in this.sticks) {

                //check if active item fits
                bool minFits = count < minimumFences;
                bool leftFits = item.bounds.min.x > bounds.min.x;
                bool rightFits = item.bounds.max.x < bounds.max.x;
                if (minFits || (direction == Direction.left && leftFits) || (direction == Direction.right && rightFits)) {
                    ++count;
                    lastActive = item;
                    lastActive.gameObject.SetActive(true);
                } else {
                    item.gameObject.SetActive( false);
                }

            }
            if (lastActive != null) {

                Bounds boundsStart = this.sticks.First().bounds;
                Bounds boundsEnd = lastActive.bounds;
                Bounds total = boundsStart;
                total.Encapsulate(boundsEnd);

                var fenceWidth = total.size.x + railingExtend * 2;
                var fenceCenter = total.center.x;
                // The railing sits at the average top of the first and last sticks, lowered by
                // half the railing sprite's height.
                var fenceHeight = (boundsStart.max.y + boundsEnd.max.y) * 0.5f - this.railing.sprite.bounds.extents.y;

                this.railing.size = new Vector2( fenceWidth, this.railing.size.y);
                this.railing.transform.position = new Vector3( fenceCenter, fenceHeight);
                this.railing.gameObject.SetActive(true);

                total.Encapsulate(this.railing.bounds);
                // The collider offset is local, so the combined world centre is converted first.
                this.collider.offset = this.transform.InverseTransformPoint(total.center);
                this.collider.size = total.size;

                return true;
            }

            this.railing.gameObject.SetActive(false);

            return false;
        }
    }
}
