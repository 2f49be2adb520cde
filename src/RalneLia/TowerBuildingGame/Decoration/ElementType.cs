namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Type of a decoration element
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// NONE is 0, the value of an unset element type.
        /// </summary>
        NONE,
        BigObjectsTentEtc,
        GreenTrees,
        DarkGreenBushes,
        LightGreenBushes,
        TowerSides,
        TowerSidePropsRoof,
        TowerSidePropsFloor,
        Windows,
        Doors
    }
}
