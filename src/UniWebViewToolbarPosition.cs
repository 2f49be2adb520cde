/// <summary>
/// Position of the web view toolbar
/// </summary>
public enum UniWebViewToolbarPosition
{
    /// <summary>
    /// Top is 0, so an unset position reads as Top.
    /// </summary>
    Top,
    Bottom
}
