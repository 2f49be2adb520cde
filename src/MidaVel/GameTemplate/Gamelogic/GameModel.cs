/*
 * Generic game model that holds the game data, level and economy and dispatches each move to the
 * command registered for its move type. Commands are keyed by their MoveId enum converted to int.
 * GetAvailableMoves gathers the moves every command offers, and PlayMove runs the command whose id
 * matches the move's moveType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MidaVel.GameTemplate.Gamelogic
{
    [Serializable]
    public class GameModel<T1, T2> where T1 : GameDataTemplate where T2 : LevelTemplate
    {
        private readonly Dictionary<int, MoveCommand> moves;

        public GameModel(T1 gameData, T2 level, MoveCommand[] moveCommands, GameEconomy economy)
        {
            GameData = gameData;
            GameEconomy = economy;
            Level = level;
            moves = new Dictionary<int, MoveCommand>();
            foreach (var moveCommand in moveCommands)
            {
                // The boxed enum is unboxed to int, which throws InvalidCastException unless the
                // enum's underlying type is int. A later command with the same id replaces an
                // earlier one.
                moves[(int) (object) moveCommand.MoveId] = moveCommand;
            }
        }

        public T1 GameData { get; set; }

        public T2 Level { get; set; }

        public GameEconomy GameEconomy { get; set; }

        public List<Move> GetAvailableMoves()
        {
            var availableMoves = new List<Move>();
            foreach (var move in moves)
            {
                var moveCommand = move.Value;
                var newMoves = moveCommand.GetMoves(GameData, Level, GameEconomy);
                if (newMoves != null && newMoves.Any())
                {
                    availableMoves = availableMoves.Concat(newMoves).ToList();
                }
            }
            return availableMoves;
        }
        
        public MoveResult[] PlayMove(Move move) { 
            // Throws KeyNotFoundException if no command was registered for the move's type.
            return moves[(int) (object) move.moveType].Do(GameData, Level, GameEconomy, move).ToArray();
        }

        public static GameModel<T1, T2> CreateGame(GameDataTemplate gameData, LevelTemplate level, MoveCommand[] moves,
            GameEconomy economyModel)
        {
            return new GameModel<T1, T2>((T1) gameData, (T2) level, moves, economyModel);
        }
    }
}
