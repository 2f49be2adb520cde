/*
 * Abstract command for one move type: GetMoves lists the moves it allows, Do applies one and
 * yields results, and MoveId keys it in GameModel.
 */
using System;
using System.Collections.Generic;

namespace MidaVel.GameTemplate.Gamelogic
{
    public abstract class MoveCommand
    {
        public Enum MoveId { get; protected set; }

        public abstract IEnumerable<MoveResult> Do(GameDataTemplate gameState, LevelTemplate level, GameEconomy economy, Move move);

        public abstract IEnumerable<Move> GetMoves(GameDataTemplate gameData, LevelTemplate level, GameEconomy economy);

        protected MoveCommand() { }   
    }
}
