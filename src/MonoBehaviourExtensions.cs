using System;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    /// <summary>
    /// Runs on the behaviour itself, so the action is dropped if its GameObject is deactivated or
    /// destroyed first.
    /// </summary>
    public static Coroutine ExecuteAfter(this MonoBehaviour behaviour, Action action, float seconds)
    {
        return behaviour.StartCoroutine(CoroutineRunner.ExecuteAfterRoutine(action, seconds));
    }
}
