/*
 * Chains BezierCurve segments in a list and treats them as one path over t in 0..1. Each segment
 * takes an equal share of t whatever its length, and at least one curve is needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BezierSpline
{
    public BezierSpline(BezierCurve curve)
    {
        Curves = new List<BezierCurve>();
        Curves.Add(curve);
    }

    public BezierSpline(BezierCurve[] curves)
    {
        Curves = new List<BezierCurve>();
        Curves.AddRange(curves);
    }




    public List<BezierCurve> Curves { get; set; }

    public void AddCurve(BezierCurve curve)
    {
        Curves.Add(curve);
    }

    public void AddCurve(BezierCurve curve, int index)
    {
        Curves.Insert(index, curve);
    }

    public void AddCurves(BezierCurve[] curves)
    {
        Curves.AddRange(curves);
    }

    public void AddCurves(BezierCurve[] curves, int index)
    {
        Curves.InsertRange(index, curves);
    }

    public Vector3 Evaluate(float t)
    {
        t = Mathf.Clamp01(t);
        t *= Curves.Count;
        // Splits the scaled t into segment index and local t. With 3 curves, t = 0.5 gives 1.5, so
        // index 1 at local 0.5. Subtracting 0.001 before flooring keeps an exact boundary at the
        // end of the earlier segment. So t = 1 gives index 2 at local 1, and t = 2/3 gives index 1
        // at local 1 rather than index 2 at 0.
        float curveT = t - Mathf.FloorToInt(Mathf.Max(t - 0.001f, 0));
        int i = Mathf.Clamp((int)(t - curveT), 0, Curves.Count - 1);
        return Curves[i].Evaluate(curveT);
    }

    public Vector3[] SampleCurve(int splits)
    {
        // Returns splits + 2 points: the exact start and end, plus evenly spaced samples between;
        // splits = 3 samples t 0.25, 0.5 and 0.75.
        Vector3[] result = new Vector3[2 + splits];
        result[0] = Curves[0].Evaluate(0);
        float resolution = 1f / (splits + 1);
        float iterator = resolution;
        int index = 1;
        while (iterator < 1 && index <= splits)
        {
            result[index] = this.Evaluate(iterator);
            index++;
            iterator += resolution;
        }
        result[index] = Curves[Curves.Count - 1].Evaluate(1);

        return result;
    }
}
