/*
 * Fits a sprite to a given width by choosing a base size from sizeSplits and then scaling along x
 * to close the remaining difference.
 */
using UnityEngine;
using System.Linq;

namespace RalneLia.TowerBuildingGame.Decoration
{
	public class ClothsLine : Element, IExtendedElement
	{
		[SerializeField] float[] sizeSplits;
		[SerializeField] SpriteRenderer spriteRenderer;

        public void Populate()
        {
        }

		public void SetSize(Bounds space)
		{
			float width = space.size.x;
			// The first entry in array order that is not wider than the space wins, and the last
			// entry is the fallback. With splits 4, 2, 1 and width 3 the base is 2 and the x scale
			// is 1.5. With width 0.5 the base is 1 and the scale is 0.5.
			float bestWidth = sizeSplits.Last();
			for (int i = 0; i < sizeSplits.Length; i++)
			{
				if (width >= sizeSplits[i])
				{
					bestWidth = sizeSplits[i];
					break;
				}
			}

			spriteRenderer.size = new Vector2(bestWidth, spriteRenderer.size.y);
			transform.localScale = new Vector3(width / bestWidth, 1f, 1f);
		}
	}
}
