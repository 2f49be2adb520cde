namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// Type of a decoration template
    /// </summary>
    public enum TemplateTypes
    {
        /// <summary>
        /// NONE is 0, the value of an unset template type.
        /// </summary>
        NONE,
        Wall,
        LeftSide,
        RightSide,
        WallOverlay
    }
}
