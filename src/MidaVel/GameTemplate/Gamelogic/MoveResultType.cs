namespace MidaVel.GameTemplate.Gamelogic
{
    /// <summary>
    /// The kind of a MoveResult.
    /// </summary>
    public enum MoveResultType
    {
    }
}
