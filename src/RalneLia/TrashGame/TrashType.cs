namespace RalneLia.TrashGame
{
    /// <summary>
    /// Kinds of trash
    /// </summary>
    public enum TrashType
    {
        /// <summary>
        /// Bio is 0, so an unset trash type reads as Bio.
        /// </summary>
        Bio,
        Electronic,
        Metal,
        Plastic,
        Toxic
    }
}
