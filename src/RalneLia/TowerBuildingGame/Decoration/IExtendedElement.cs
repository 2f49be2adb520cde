using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Interface for decoration elements that can be sized and populated
    /// </summary>
    public interface IExtendedElement
    {
        /// <summary>
        /// Bounds is a struct, so the space is passed by value.
        /// </summary>
        void SetSize(Bounds space);
        void Populate();
    }
}
