/// <summary>
/// Names the three modes a Bezier point can take, numbered 0 to 2.
/// </summary>
public enum BezierPointMode
{
    Free,
    Aligned,
    Mirrored,
}
