/*
 * Fits a light strip to a given width: it picks a preset sprite width from sizeDown and scales
 * horizontally to cover the rest.
 */
using System.Linq;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    public class ColouredLights : Element, IExtendedElement
    {
        [SerializeField] float[] sizeDown;
        [SerializeField] SpriteRenderer spriteRenderer1;
        [SerializeField] SpriteRenderer animatedSprite;

        public void Populate()
        {
        }

        public void SetSize(Bounds space)
        {
            float currentSize = space.size.x;
            float sizeChoice = sizeDown.Last();
            // Takes the first entry not wider than the space, which expects sizeDown in descending
            // order. With {4, 2, 1} and width 3 it picks 2 and scales x by 1.5. A width below
            // every entry falls back to the last one, here 1.
            for (var i = 0; i < sizeDown.Length; i++)
            {
                if (currentSize >= sizeDown[i])
                {
                    sizeChoice = sizeDown[i];
                    break;
                }
            }

            animatedSprite.size = new Vector2(sizeChoice, animatedSprite.size.y);
            spriteRenderer1.size = new Vector2(sizeChoice, spriteRenderer1.size.y);

            transform.localScale = new Vector3(space.size.x / sizeChoice, 1f, 1f);
        }
    }
}
