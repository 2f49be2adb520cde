using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own. They keep running across scene
/// loads.
/// </summary>
public class CoroutineRunner : Singleton<CoroutineRunner>
{
    public static Coroutine Run(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void Stop(Coroutine routine)
    {
        Instance.StopCoroutine(routine);
    }

    /// <summary>
    /// The returned Coroutine finishes when the action has run, so it can be yielded to wait.
    /// </summary>
    public static Coroutine ExecuteAfter(Action action, float seconds)
    {
        return Run(ExecuteAfterRoutine(action, seconds));
    }

    public static Coroutine ExecuteWhen(Action action, Func<bool> condition)
    {
        return Run(ExecuteWhenRoutine(action, condition));
    }

    public static Coroutine RunNextFrame(Action action)
    {
        return Run(RunNextFrameRoutine(action));
    }

    internal static IEnumerator ExecuteAfterRoutine(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private static IEnumerator ExecuteWhenRoutine(Action action, Func<bool> condition)
    {
        yield return new WaitUntil(condition);
        action();
    }

    private static IEnumerator RunNextFrameRoutine(Action action)
    {
        yield return null;
        action();
    }
}
