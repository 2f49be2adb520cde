/// <summary>
/// Simple struct for holding the bounds of the world
/// </summary>
public struct WorldBounds
{
    /// <summary>
    /// Bottom most position
    /// </summary>
    public float bottom;
    /// <summary>
    /// Topmost position
    /// </summary>
    public float top;
    /// <summary>
    /// Left-most position
    /// </summary>
    public float left;
    /// <summary>
    /// Right-most position
    /// </summary>
    public float right;
}
