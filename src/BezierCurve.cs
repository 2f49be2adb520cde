using System;
using UnityEngine;

/// <summary>
/// A Bézier curve through its first and last point, shaped by the points between; any number of
/// points.
/// </summary>
[Serializable]
public class BezierCurve
{
    public Vector3[] points;

    public BezierCurve(Vector3[] points)
    {
        this.points = points;
    }

    /// <summary>
    /// t is clamped, so values outside 0 to 1 give the endpoints.
    /// </summary>
    public Vector3 Evaluate(float t)
    {
        t = Mathf.Clamp01(t);
        var blend = (Vector3[])points.Clone();
        for (int count = blend.Length - 1; count > 0; count--)
        {
            for (int i = 0; i < count; i++)
            {
                blend[i] = Vector3.Lerp(blend[i], blend[i + 1], t);
            }
        }
        return blend[0];
    }
}
