/*
 * Abstract move whose moveType selects the command GameModel.PlayMove runs.
 */
using System;

namespace MidaVel.GameTemplate.Gamelogic
{
    public abstract class Move
    {
        public Enum moveType = (MoveType) int.MaxValue;

        protected Move() { }
    }
}
