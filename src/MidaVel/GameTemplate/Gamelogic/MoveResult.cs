/*
 * Abstract result yielded by MoveCommand.Do, tagged by its moveResult enum.
 */
using System;

namespace MidaVel.GameTemplate.Gamelogic
{
    public abstract class MoveResult
    {
        public Enum moveResult = (MoveResultType) int.MaxValue;

        protected MoveResult()
        { }
    }
}
