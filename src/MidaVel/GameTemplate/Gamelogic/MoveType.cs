namespace MidaVel.GameTemplate.Gamelogic
{
    /// <summary>
    /// The kind of a Move; its value indexes the game's move commands.
    /// </summary>
    public enum MoveType
    {
    }
}
