/*
 * Gives each block its wallpaper and wall overlay from the current decoration theme. Initialize
 * advances a static counter shared by all blocks and uses it, modulo the wallpaper count, to
 * choose the background sprite. RandomizeDecorations reuses that counter to choose an overlay,
 * stretches it to 90% of the block width, and then hands the block to DecorationController.
 */
using RalneLia.TowerBuildingGame.Decoration;
using UnityEngine;

namespace RalneLia.TowerBuildingGame
{
    public class BuildingBlockDecorator : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by every decorator. It is never reset here and is incremented before
        /// use, so the first block uses index 1.
        /// </summary>
        public static int wallBlockIndex = 0;
        public SpriteRenderer background;

        public void Initialize()
        {
            wallBlockIndex++;

            var theme = DecorationController.Instance.CurrentTheme;

            WallPaper wallPaper = DecorationController.Instance.GetWallpaper();

            if (wallPaper != null)
            {
                // Index wraps through the wallpaper list.
                int index = wallBlockIndex % wallPaper.Wallpapers.Length;
                background.sprite = wallPaper.Wallpapers[index];
            }
        }

        public void RandomizeDecorations(BuildingBlock buildingBlock)
        {
            var theme = DecorationController.Instance.CurrentTheme;

            WallPaper wallPaper = DecorationController.Instance.GetWallpaper();

            ObjectProvider provider = DecorationController.Instance.GetWallOverlays();
            if (provider != null)
            {
                int index = wallBlockIndex % wallPaper.Wallpapers.Length;
                var overlay = DecorationController.Instance.Instantiate(provider.elements[index], transform, false);
                overlay.transform.localPosition = Vector3.zero;
                var renderer = overlay.GetComponent<SpriteRenderer>();

                var size = renderer.size;
                // A block 2 units wide gets an overlay 1.8 wide; the overlay height stays
                // unchanged.
                size.x = buildingBlock.GetBounds().size.x * 0.9f;
                renderer.size = size;
            }

            DecorationController.Instance.OnNewBlock(buildingBlock);
        }
    }
}
