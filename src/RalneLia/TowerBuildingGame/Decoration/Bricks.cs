using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class Bricks : Element, IExtendedElement
    {
        [SerializeField] SpriteRenderer stick1;
        [SerializeField] SpriteRenderer stick2;

        public void SetSize(Bounds space)
        {
            // Only the width is stretched to the space; the height stays as designed.
            mainRenderer.size = new Vector2(space.size.x, mainRenderer.size.y);
            SetSticks();
            //          Adjustment exaplanation with the bound files; 
            //          Bound file attached to an orthogonal transform will not rotate properly.
            //          However, a breaking element., might, that has a center offset and 
            //          is meant to rotate, to adjust to the blockBounds

            CalculateBounds();
        }

        public void Populate()
        {
        }

        void SetSticks()
        {
            if(stick1 == null || stick2 == null)
            {
                return;
            }

            var bounds = mainRenderer.bounds;

            var diff = bounds.max - bounds.min;

            // The sticks span the diagonal of the renderer bounds; the angle is taken between that
            // diagonal and the horizontal.
            var longestDistance = diff.magnitude;
            var degrees = Vector2.Angle(Vector2.right, diff);

            {
                var t = stick1.transform;
                t.localRotation = Quaternion.identity;
                t.localPosition = Vector3.zero;

                // The jitter accumulates, so stick2 ends up within ±0.8 of the diagonal, while
                // stick1 stays within ±0.4.
                longestDistance += Random.Range(-0.4f, 0.4f);

                stick1.size = new Vector2(longestDistance, stick1.size.y);

                t.Rotate(new Vector3(0, 0, 1), degrees);
            }

            {
                var t = stick2.transform;
                t.localRotation = Quaternion.identity;
                t.localPosition = Vector3.zero;

                longestDistance += Random.Range(-0.4f, 0.4f);

                stick2.size = new Vector2(longestDistance, stick2.size.y);

                // The second stick uses the negated angle, so the two sticks form a cross.
                t.Rotate(new Vector3(0, 0, 1), degrees * -1);
            }
        }
    }
}
