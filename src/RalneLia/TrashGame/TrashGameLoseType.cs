namespace RalneLia.TrashGame
{
    /// <summary>
    /// The reason the trash game was lost
    /// </summary>
    public enum TrashGameLoseType
    {
        /// <summary>
        /// OutOfBattery is 0, so an unset lose type reads as OutOfBattery.
        /// </summary>
        OutOfBattery,
        PipeClogged
    }
}
