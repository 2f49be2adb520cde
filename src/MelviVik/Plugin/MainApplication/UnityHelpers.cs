/*
 * Builds an AnimationCurve from a start point to an end point in one of five shapes. It can also
 * put zero-valued keys in front, which shift the whole curve later in time. The three eased shapes
 * start from Unity's two-key EaseInOut curve and steepen one end by overwriting that key's
 * tangents.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MelviVik.Plugin.MainApplication
{
    public static class UnityHelpers
    {
        [Serializable]
        public enum CurveType
        {
            Constant,
            Linear,
            EaseInOut,
            ExponentialEaseOut,
            ExponentialEaseIn,
        }

        public static AnimationCurve CreateCurve(CurveType curveType, float timeStart = 0f, float valueStart = 0f, float timeEnd = 1f, float valueEnd = 1f, int leadingZero = 0)
        {
            // This zero constant curve is returned only when curveType matches none of the
            // branches below, such as an integer cast outside the enum.
            AnimationCurve curve = AnimationCurve.Constant(0, 0, 0);
            if (curveType == CurveType.Constant)
            {
                // Constant holds valueStart over the whole span and ignores valueEnd.
                curve = AnimationCurve.Constant(timeStart, timeEnd, valueStart);
            }
            else if (curveType == CurveType.Linear)
            {
                curve = AnimationCurve.Linear(timeStart, valueStart, timeEnd, valueEnd);
            }
            else if (curveType == CurveType.EaseInOut)
            {
                curve = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd);
            }
            else if (curveType == CurveType.ExponentialEaseIn)
            {
                // EaseInOut gives both keys flat tangents. Setting the end key's tangents to 2
                // makes the curve leave the start flat and arrive steeply, which gives an ease-in.
                curve = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd);
                Keyframe[] keys = curve.keys;
                keys[1].inTangent = 2f;
                keys[1].outTangent = 2f;
                curve.keys = keys;
            }else if (curveType == CurveType.ExponentialEaseOut)
            {
                // This mirrors ease-in: the start key gets tangent 2, so the curve rises steeply
                // at first and flattens into the end key.
                curve = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd);
                Keyframe[] keys = curve.keys;
                keys[0].inTangent = 2f;
                keys[0].outTangent = 2f;
                curve.keys = keys;
            }

            if (leadingZero > 0)
            {
                Debug.LogError("i think this does not work when using easing curve. You should check your curves that they look correct");
                // The result is leadingZero zero keys at timeStart, timeStart+1, and so on,
                // followed by the original keys shifted by leadingZero. For example, Linear 0→1
                // over 0..1 with leadingZero 2 gives zero keys at 0 and 1, then the original keys
                // moved to 2 and 3.
                curve.keys =
                    Enumerable.Range(0, leadingZero).Select(i => new Keyframe(timeStart + i, 0, 0, 0, 0, 0))
                              .Concat(curve.keys.Select(k => new Keyframe(k.time + leadingZero, k.value, k.inTangent, k.outTangent, k.inWeight, k.outWeight))).ToArray();
            }

            return curve;
        }
    }
}
