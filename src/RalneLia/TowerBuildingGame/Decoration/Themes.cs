using System;

namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Themes of the tower
    /// </summary>
    [Flags]
    public enum Themes
    {
        /// <summary>
        /// Flags are powers of two, so they combine; for example, WoodTower | PinkHouse is 9.
        /// </summary>
        NONE = 0,
        WoodTower = 1,
        CastleTower = 2,
        DefaultTower = 4,
        PinkHouse = 8
    }
}
