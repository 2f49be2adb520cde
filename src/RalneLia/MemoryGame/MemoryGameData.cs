/*
 * Memory game data that passes its identity to the RalneLiaData base.
 */
using RalneLia.MiniGameBase;

namespace RalneLia.MemoryGame {
   public class MemoryGameData : RalneLiaData {
      public MemoryGameData(MiniGameIdentity gameIdentity) : base(gameIdentity) { }
   }
}
