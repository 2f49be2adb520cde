using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates values over time along a curve, on the CoroutineRunner. The curve maps the elapsed
/// fraction 0 to 1 to the blend between start and target, and may go past either end.
/// </summary>
public static class Tween
{
    public static Coroutine TweenToPosition(Transform transform, Vector3 target, float duration, AnimationCurve curve, Action onComplete = null)
    {
        Vector3 start = transform.position;
        return CoroutineRunner.Run(Animate(t => transform.position = Vector3.LerpUnclamped(start, target, t), duration, curve, onComplete));
    }

    public static Coroutine LerpFloat(Action<float> setValue, float from, float to, float duration, AnimationCurve curve)
    {
        return CoroutineRunner.Run(Animate(t => setValue(Mathf.LerpUnclamped(from, to, t)), duration, curve, null));
    }

    /// <summary>
    /// Scales about the pivot, given in the rect's normalized coordinates (0.5, 0.5 is the centre).
    /// </summary>
    public static Coroutine TweenToScale(this Transform transform, Vector3 target, float duration, AnimationCurve curve, Vector3 pivot)
    {
        var rectTransform = transform as RectTransform;
        if (rectTransform != null)
        {
            rectTransform.pivot = pivot;
        }
        Vector3 start = transform.localScale;
        return CoroutineRunner.Run(Animate(t => transform.localScale = Vector3.LerpUnclamped(start, target, t), duration, curve, null));
    }

    private static IEnumerator Animate(Action<float> step, float duration, AnimationCurve curve, Action onComplete)
    {
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            step(curve.Evaluate(time / duration));
            yield return null;
        }
        step(curve.Evaluate(1f));
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
