/*
 * Drives a count label for one WidgetCount subtype picked in the inspector. It listens for three
 * notifications, and each handler ignores payloads meant for other types. A count can be shown
 * instantly, animated from the label's current number along countCurve with optional tick sounds,
 * or delivered by a spawned Animatable that flies to widgetItem before the label is set.
 * WidgetUpdate payloads override the counting settings at runtime. Handlers are registered in
 * Awake and removed in OnDestroy, so they keep working while the object is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Midavel.GameTemplate;
using TMPro;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Widget : MonoBehaviour
{  
    [TypePickerQualifier(typeof(WidgetCount))]
    [SerializeField] TypePicker widgetType = default;
    public TypePicker WidgetType => widgetType; 
    
    [Header("References")]
    [SerializeField] private GameObject infiniteMark = null;
    [SerializeField] private TextMeshProUGUI countLabel = default;
    [SerializeField] private Transform widgetItem = default;
    /// <summary>
    /// Read only in Awake, so changing it later through UpdateWidget has no effect on this
    /// instance.
    /// </summary>
    [SerializeField] private bool animateOnAwake = default;
    [SerializeField] private bool playTickSound = false;
    /// <summary>
    /// Minimum number of seconds, measured with Time.time, between two tick sounds.
    /// </summary>
    [SerializeField] private float minDelayBetweenTicks = default;

    [Header("Events")]
    [SerializeField] UnityEvent onCountStarted = default;
    [SerializeField] UnityEvent onCountDone = default;

    [Header("Customization")]
    [SerializeField] private AnimationCurve countCurve =
        new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField] private float countTime = 1;
    /// <summary>
    /// A tick plays whenever count / tickSoundInterval changes; with an interval of 10, ticks play
    /// at 10, 20, 30 and so on.
    /// </summary>
    [SerializeField] private int tickSoundInterval = 1;
    [SerializeField] private float pitchIncreasePerTick = 0.01f;

    public RectTransform WidgetTextTrans => countLabel.rectTransform;

    private void Awake()
    {
        if(animateOnAwake)
        {
            // A new instance of the picked type is sent through UpdateCount with animation on, as
            // if it had been dispatched.
            var wc = (WidgetCount)widgetType.GetNewGenericObject();
            wc.animateCount = true;
            UpdateCount(wc);
        }
        Notifications.Instance.Register("Updated widget counts",UpdateCount);  
        Notifications.Instance.Register("Updated widget",UpdateWidget);
        Notifications.Instance.Register("Updated widget counts with animatables", UpdateWidgetAnimatable);
    }

    void OnDestroy()
    {
        Notifications.Instance.Unregister("Updated widget counts",UpdateCount); 
        Notifications.Instance.Unregister("Updated widget",UpdateWidget);
        Notifications.Instance.Unregister("Updated widget counts with animatables", UpdateWidgetAnimatable);
    }

    private void UpdateWidgetAnimatable(object payload)
    {
        var updateWidget = payload as AnimatableWidgetCount;
        // Matched by exact Type equality with the picked type.
        if(updateWidget != null && updateWidget.widgetToUpdate == widgetType.PickedType)
        {
            // Spawned at the world position spawnPosition and parented under this widget.
            var animatableInstance = Instantiate(updateWidget.objectPrefab, updateWidget.spawnPosition, Quaternion.identity, transform);
            var animatable = animatableInstance.GetComponent<Animatable>();
            ObjectAnimation animation;
            // Without an override, getCount is read when the object arrives, so the label shows
            // the count at that moment.
            if(string.IsNullOrEmpty(updateWidget.textOverride))
            {
                animation = new AnimateTo(
                    widgetItem.position,
                    animatable,
                    updateWidget.animationPath
                )
                {
                    callback = () => {
                        var amount = updateWidget.getCount();
                        var culture = new CultureInfo("da-DK");
                        countLabel.text = amount.ToString("N0",culture);
                        onCountDone.Invoke();
                        Destroy(animatableInstance);
                    }
                };
            }
            else {
                animation = new AnimateTo(
                    widgetItem.position,
                    animatable,
                    updateWidget.animationPath
                )
                {
                    callback = () => {
                        countLabel.text = updateWidget.textOverride;
                        // The pitch is raised above 1 by PitchIncrease.
                        if(updateWidget.PlaySound) SoundManager.Instance.PlaySound("CoinPling", 1 + updateWidget.PitchIncrease);
                        onCountDone.Invoke();
                        Destroy(animatableInstance);
                    }
                };
            }
            // This widget hosts the animation, and the spawned instance is destroyed in the
            // callback.
            animation.Play(this);
        }
    }

    private void UpdateWidget(object payload)
    {
        var update = payload as WidgetUpdate;
        if(update != null && update.widgetToUpdate == widgetType.PickedType)
        {
            // Null fields keep their current values; only fields that are set overwrite them.
            countTime = update.countTime ?? countTime;
            animateOnAwake = update.animateOnAwake ?? animateOnAwake;
            playTickSound = update.playTickSound ?? playTickSound;
            tickSoundInterval = update.tickSoundInterval ?? tickSoundInterval;
            pitchIncreasePerTick = update.pitchIncreasePerTick ?? pitchIncreasePerTick;
            minDelayBetweenTicks = update.minDelayBetweenTicks ?? minDelayBetweenTicks;
        }
    }
    
    private void UpdateCount(object payload)
    {
        // Compares exact runtime types, so a subclass of the picked type does not match.
        if(payload.GetType() == widgetType.PickedType)
        {
            var update = (WidgetCount)payload;
            if(infiniteMark != null)
            {
                infiniteMark.gameObject.SetActive(update.showInfiniteLives);
            }

            // Override text replaces the label without firing onCountStarted or onCountDone; only
            // the numeric paths raise those events.
            if(string.IsNullOrEmpty(update.textOverride))
            {
                var newCount = update.getCount();

                if(!update.animateCount)
                {
                    onCountStarted.Invoke();
                    var culture = new CultureInfo("da-DK");
                    countLabel.text = newCount.ToString("N0",culture);
                    onCountDone.Invoke();
                    return;
                }
                // The coroutine fires the start and done events itself.
                StartCoroutine(UpdateCountAnimated(newCount));
            }
            else
            {
                countLabel.text = update.textOverride;
            }
        }
    }

    private IEnumerator UpdateCountAnimated(int countTo)
    {
        var culture = new CultureInfo("da-DK");
        int countFrom = 0;
        
        // Group separators are removed before parsing. Text that still isn't a number, such as
        // override text, makes the label jump straight to the target and fire both events.
        if(int.TryParse(countLabel.text.Replace($"{culture.NumberFormat.NumberGroupSeparator}", string.Empty), out countFrom))
        {   
            if(countFrom == countTo)
            {
                yield break;
            }
            var coinCount = 0;
            var pitch = 1f;
            float lastTickPlayed = Time.time;
            onCountStarted.Invoke();
            float t = Time.deltaTime/countTo;
            while (t < 1){

                // The curve maps progress to a fraction, and the cast truncates the result;
                // counting from 0 to 200 with the curve at 0.5 shows 100.
                var count = (int)Mathf.Lerp(countFrom, countTo, countCurve.Evaluate(t));
                countLabel.text = count.ToString("N0",culture);

                if(playTickSound)
                {
                    int previous = coinCount;
                    coinCount = count / tickSoundInterval;
                    if(previous != coinCount && (Time.time - lastTickPlayed) >= minDelayBetweenTicks)
                    {
                        SoundManager.Instance.PlaySound("CoinPling", pitch);
                        lastTickPlayed = Time.time;
                        pitch += pitchIncreasePerTick;
                    }
                }

                // Progress grows by frame time divided by countTime, so the loop lasts about
                // countTime seconds.
                t += Time.deltaTime/countTime;
                yield return null;
            }

            // Sets the exact target, because truncation and the last frame can stop short of it.
            countLabel.text = countTo.ToString("N0",culture);  

            // This final sound plays even when playTickSound is false.
            SoundManager.Instance.PlaySound("CoinPling", pitch);
            onCountDone.Invoke();

        }  
        else
        {
            onCountStarted.Invoke();
            countLabel.text = countTo.ToString("N0",culture);
            onCountDone.Invoke();
        }  
    }
}
