/*
 * Settings payload for Widget; widgetToUpdate selects the target, and a null field leaves that
 * setting unchanged.
 */
using System;
using UnityEngine;

public class WidgetUpdate
{
    public Type widgetToUpdate;

    public AnimationCurve countCurve;
    public float? countTime;
    public bool? animateOnAwake;
    public bool? playTickSound;
    public int? tickSoundInterval;
    public float? pitchIncreasePerTick;
    public float? minDelayBetweenTicks;
}
