/*
 * Wraps an array of points in a BezierCurve through a private helper; the class holds no state.
 */
using UnityEngine;

public class BezierMaker
{
    public BezierMaker()
    {
    }

    private BezierCurve GetCurve(Vector3[] points)
    {
        BezierCurve curve = new BezierCurve(points);
        return curve;
    }

    public static void QuadraticBezier()
    {
    }
}
