/*
 * Memory game level type that adds nothing to its DradetoLevel base.
 */
using RalneLia.MiniGameBase;

namespace RalneLia.MemoryGame {
   public class MemoryGameLevel : DradetoLevel {
   }
}
