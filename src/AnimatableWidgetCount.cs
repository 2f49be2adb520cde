/*
 * Payload that spawns a prefab, flies it along an animation path and then updates a widget's
 * label.
 */
using System;
using UnityEngine;

public class AnimatableWidgetCount
{
    public Type widgetToUpdate;

    public Func<int> getCount;
    public GameObject objectPrefab;
    public Vector3 spawnPosition;
    public string animationPath;

    public string textOverride;

    public float PitchIncrease;
    public bool PlaySound;
}
