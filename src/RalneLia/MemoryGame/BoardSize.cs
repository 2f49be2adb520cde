using System;

namespace RalneLia.MemoryGame
{
    /// <summary>
    /// Size of the memory game board
    /// </summary>
    [Serializable]
    public struct BoardSize
    {
        /// <summary>
        /// [Serializable] lets Unity save and show it as a field of a component.
        /// </summary>
        public int width;
        public int height;
    }
}
