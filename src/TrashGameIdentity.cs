/*
 * Holds the trash game's tuning data: sorting layers and pick-up scale animation for items, an
 * input listener set, and the spawn timing read by TrashGameController.CalculateSpawnInterval.
 */
using UnityEngine;

public class TrashGameIdentity : MiniGameIdentity
{
    [Header("Trash Item Animation Settings")]
    [DrawSortingLayer]
    public int TrashItemNotPickedUpLayer;
    [DrawSortingLayer]
    public int TrashItemPickedUpLayer;

    [Header("Misc")]
    public InputListenerSet InputListeners;

    [Header("Game Settings")]
    public float initialInterval = 3;
    [Tooltip("The shortest amount of time between spawns (highest difficulty)")]
    public float minInterval = 0.5f;
    [Tooltip("How long time until the fastest spawn interval is reached?")]
    public float minIntervalTimeAmount = 300f;
    [Tooltip("The difficulty curve from Initial Interval to Min Interval over 'Min Interval Time Amount' seconds")]
    public AnimationCurve spawnIntervalOverTime = AnimationCurve.Linear(0, 0, 1, 1);
    public float TrashItemPickedUpScale = 2f;
    public float TrashItemPickedUpScaleDuration = 0.1f;
    public AnimationCurve TrashItemPickedUpScaleCurve = Curves.Linear;
}
