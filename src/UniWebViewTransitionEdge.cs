/// <summary>
/// Edge from which the web view transitions in or out
/// </summary>
public enum UniWebViewTransitionEdge
{
    /// <summary>
    /// None is 0, so an unset edge reads as None.
    /// </summary>
    None,
    Top,
    Left,
    Bottom,
    Right
}
