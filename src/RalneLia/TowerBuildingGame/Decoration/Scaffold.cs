/*
 * Fits a scaffold's sprite pieces to a wall's horizontal span and hands strips along its bottom
 * and top edges to a BushDecorator. SetupPieces has to run before Decorate or DecorateTop, because
 * those read the renderer bounds it sets.
 */
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class Scaffold : MonoBehaviour
    {
        [SerializeField] SpriteRenderer leftside;
        [SerializeField] SpriteRenderer rightSide;
        [SerializeField] SpriteRenderer midFront;
        [SerializeField] SpriteRenderer midBack;
        [SerializeField] SpriteRenderer top;

        public Bounds GetTopBounds()
        {
            return top.bounds;
        }

        /// <summary>
        /// Moves the parts of the scaffold so they are nestled in the bricks
        /// If the bricks are high in volume the the pieces are not used.
        /// </summary>
        public void SetupPieces(Bounds wallspace, bool showMiddlePieces)
        {
            var leftTransform = leftside.transform;
            var place = leftTransform.position;
            // Each post sits 0.4 inside its wall edge. For wall x 0 to 4, the left post is at 0.4,
            // the right post is at 3.6, and the top is 4.8 wide, centred at 2, covering -0.4 to
            // 4.4.
            place.x = wallspace.min.x + 0.4f;

            leftTransform.position = place;

            var rigthTransform = rightSide.transform;

            var rightPlace = rigthTransform.position;
            rightPlace.x = wallspace.max.x - 0.4f;

            rigthTransform.position = rightPlace;

            top.size = new Vector2(wallspace.size.x + 0.8f, top.size.y);

            top.transform.position = new Vector3(wallspace.center.x, top.transform.position.y);

            // This branch only deactivates the middle pieces. The other branch never reactivates
            // them, so once hidden they stay hidden.
            if (!showMiddlePieces)
            {
                midBack.gameObject.SetActive(false);
                midFront.gameObject.SetActive(false);
            }
            else
            {
                // The diagonal runs from the left post's lower corner to the right post's upper
                // corner. Vector2.Angle gives an unsigned angle from up, so rotating by plus and
                // minus that angle crosses the two braces in an X through the posts' midpoint.
                var diff = rightSide.bounds.max - leftside.bounds.min;

                var center = (rightSide.bounds.center + leftside.bounds.center) * 0.5f;

                // Each brace is 0.85 shorter than the full diagonal.
                var longestDistance = diff.magnitude - 0.85f;

                var degrees = Vector2.Angle(Vector2.up, diff);

                {
                    var t = midFront.transform;
                    t.localRotation = Quaternion.identity;
                    t.position = center;

                    midFront.size = new Vector2(midFront.size.x, longestDistance);

                    t.Rotate(new Vector3(0, 0, 1), degrees);
                }

                {
                    var t = midBack.transform;
                    t.localRotation = Quaternion.identity;
                    t.position = center;

                    midBack.size = new Vector2(midBack.size.x, longestDistance);

                    t.Rotate(new Vector3(0, 0, 1), degrees * -1);
                }
            }
        }

        internal void Decorate(BushDecorator scaffoldDecorator)
        {
            if (scaffoldDecorator)
            {
                // Zero-size bounds at the left post's bottom-left and the right post's
                // bottom-right. Encapsulating them gives a thin box along the scaffold's base that
                // is passed to Populate.
                var left = new Bounds(leftside.bounds.min, Vector3.zero);
                var right = new Bounds(new Vector3(rightSide.bounds.max.x, rightSide.bounds.min.y), Vector3.zero);

                var bounds = left;
                bounds.Encapsulate(right);

                scaffoldDecorator.Populate(bounds, transform);
            }
        }

        internal void DecorateTop(BushDecorator scaffoldDecorator)
        {
            if (scaffoldDecorator)
            {
                var topBounds = GetTopBounds();
                // The corners are the top sprite's top-left and top-right. For top bounds x 0 to 5
                // and y 10 to 10.5, the strip runs from x 0 to 5 at y 10.5.
                var topBoundsMax = new Bounds(new Vector3(topBounds.min.x, topBounds.max.y), Vector3.zero);

                var topBoundsMin = new Bounds(topBounds.max, Vector3.zero);

                // Populate the increase between the max tower bounds
                var topBoundsChange = topBoundsMax;
                topBoundsChange.Encapsulate(topBoundsMin);
                scaffoldDecorator.Populate(topBoundsChange, transform);
            }
        }
    }
}
