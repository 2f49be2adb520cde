using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Interface for decorations that have bounds
    /// </summary>
    public interface IDecorationBounds
    {
        /// <summary>
        /// Bounds is a struct, so callers receive copies, not shared objects.
        /// </summary>
        Bounds MinBounds();
        Bounds MaxBounds();
        Bounds Bounds();
    }
}
