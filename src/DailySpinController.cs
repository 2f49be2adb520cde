/*
 * Runs a daily prize wheel: a "Daily Spin Button Clicked" notification starts a spin with a random
 * torque and a random full-speed time, after which friction slows the wheel to a stop. The resting
 * z angle is mapped to a reward segment. The wheel is eased onto that segment's position, the
 * reward is applied, and "Daily Spin Reward" plus a game event are dispatched. Segments are read
 * from the rewards list in order, starting at rewardsOffset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Analytics;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.Serialization;

public class DailySpinController : MonoBehaviour
{
    [SerializeField] private Transform spinner;
    [Range(-1000f, 1000f)]
    [SerializeField] private float minTorque;
    [Range(-1000f, 1000f)]
    [SerializeField] private float maxTorque;
    [Range(0f, 10f)]
    [SerializeField] private float minDelay;
    [Range(0f, 10f)]
    [SerializeField] private float maxDelay;
    /// <summary>
    /// Deceleration in degrees per second per second. Example: torque 600 and friction 200 stop the
    /// wheel after 3 s and about 900° of travel.
    /// </summary>
    [Range(1f, 360f)]
    [SerializeField] private float friction;

    /// <summary>
    /// Segment degrees are summed in list order to form the boundaries. An angle beyond the total
    /// matches no segment and falls through to the error path in ActivateReward.
    /// </summary>
    public List<SpinReward> rewards;
    public float rewardsOffset;

    /// <summary>
    /// Registering in OnEnable and unregistering in OnDisable means clicks start spins only while
    /// the object is active.
    /// </summary>
    private void OnEnable()
    {
        Notifications.Instance.Register("Daily Spin Button Clicked", Spin);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("Daily Spin Button Clicked", Spin);
    }

    private void Spin(object payload)
    {
        var torque = UnityEngine.Random.Range(minTorque, maxTorque);
        var delay = UnityEngine.Random.Range(minDelay, maxDelay);
        // Mathf.Sign returns 1 for zero, so a zero torque skips the slowdown loop and the wheel
        // stops right after the delay.
        StartCoroutine(Spin(torque, delay, (int)Mathf.Sign(torque)));
    }

    private void ActivateReward(float degrees)
    {
        // C# % keeps the sign, so an angle below rewardsOffset comes out negative and is wrapped
        // back into 0–360. Example: 10° with offset 30 gives 340.
        degrees -= rewardsOffset;
        degrees %= 360f;
        if (degrees < 0f) degrees += 360f;
        float counter = 0f;

        // The first segment whose cumulative end reaches the angle wins. Example: with three 120°
        // segments and an angle of 250, counter goes 120, 240, 360, so index 2 is chosen.
        for (var i = 0; i < this.rewards.Count; i++)
        {
            counter += this.rewards[i].degrees;
            if (degrees <= counter)
            {
                // The snap target spaces segments evenly, so index 2 of three gives 240°. The
                // reward and the notifications fire at once, while the snap coroutine is still
                // easing.
                float rewardRotation = 360f / this.rewards.Count;
                StartCoroutine(FixFinalRotation(rewardRotation * i));
                this.rewards[i].reward.ApplyReward();
                Notifications.Instance.Dispatch("Daily Spin Reward", null);

                Notifications.Instance.DispatchGameEvent(new DailySpinEvent());

                return;
            }
        }
        
        Debug.LogError("User wasn't rewarded anything, despite running the reward method (from DailySpinController.cs). Counted degrees: " + counter + " degrees: " + degrees);

        // Try and account for "The Physics Incident", just in case something like that causes the wheel to return an incorrect value.
        if (OneSignalController.UserAcceptsNotifications)
        {
            // ONLY call the "at fault push notification" IF you actually have a push notification set.
            if (OneSignalController.DataKey.notifications.Any(x => x.name == "SpinTheWheelIsReady"))
            {
                // Force a notification that'll get you in here again as soon as possible.
                string spinReadyNotificationId = OneSignalController.DataKey.notifications.Find(x => x.name == "SpinTheWheelIsReady").ID;
                OneSignalController.PushNotification spinReadyNotification = new OneSignalController.PushNotification(spinReadyNotificationId);
                Singleton<OneSignalController>.Instance.PostNotification(spinReadyNotification, 60f * 60f * 24f); // 1 day.
            }
        }
    }

    /// <summary>
    /// Moves the wheel in two phases: constant speed for delay seconds, then friction pulls torque
    /// toward zero. Multiplying by direction lets one loop test handle both spin directions.
    /// </summary>
    private IEnumerator Spin(float torque, float delay, int direction)
    {
        var currentRewardDegrees = -this.rewardsOffset;
        var rewardDegrees = 360f / this.rewards.Count;

        while (delay > 0f)
        {
            yield return null;

            delay -= Time.deltaTime;
            currentRewardDegrees += Mathf.Abs(torque * Time.deltaTime);
            this.spinner.Rotate(new Vector3(0, 0, torque * Time.deltaTime));

            if (currentRewardDegrees > rewardDegrees)
            {
                currentRewardDegrees %= rewardDegrees;
            }
        }

        while (torque * direction > 0f)
        {
            yield return null;

            torque -= this.friction * Time.deltaTime * direction;
            currentRewardDegrees += Mathf.Abs(torque * Time.deltaTime);
            this.spinner.Rotate(new Vector3(0, 0, torque * Time.deltaTime));

            if (currentRewardDegrees > rewardDegrees)
            {
                currentRewardDegrees %= rewardDegrees;
            }
        }

        Debug.Log("Spinner rotation: " + spinner.rotation.eulerAngles.z + ", modulus: " + spinner.rotation.eulerAngles.z % 360f);
        this.ActivateReward(Mathf.Abs(spinner.rotation.eulerAngles.z % 360f));
    }

    /// <summary>
    /// Waits 0.2 s, overshoots past target, pauses 0.1 s, eases back, and finally sets the exact
    /// angle.
    /// </summary>
    private IEnumerator FixFinalRotation(float target)
    {
        // let the wheel settle properly
        yield return new WaitForSeconds(0.2f);

        var elapsedTime = 0f;
        // The overshoot is half the remaining gap. Example: resting at 250 with target 240 gives
        // -5, so the wheel first heads to 235.
        var extraMovement = (target - this.spinner.eulerAngles.z) * 0.5f;

        if (target == 0)
        {
            extraMovement = 0;
        }

        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * 4;

            this.spinner.eulerAngles = new Vector3(this.spinner.eulerAngles.x, this.spinner.eulerAngles.y, Mathf.LerpAngle(this.spinner.eulerAngles.z, target + extraMovement, elapsedTime));

            yield return null;
        }

        elapsedTime = 0f;

        yield return new WaitForSeconds(0.1f);

        while (elapsedTime < 1)
        {
            elapsedTime += Time.deltaTime * 2;

            this.spinner.eulerAngles = new Vector3(this.spinner.eulerAngles.x, this.spinner.eulerAngles.y, Mathf.LerpAngle(this.spinner.eulerAngles.z, target, elapsedTime));

            yield return null;
        }

        this.spinner.eulerAngles = new Vector3(this.spinner.eulerAngles.x, this.spinner.eulerAngles.y, target);
    }
}
