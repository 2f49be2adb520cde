/*
 * Maps elapsed seconds to clamped curve progress: nothing moves until the elapsed time passes
 * delay, then each Evaluate reads the curve and advances its own clock by deltaTime times speed,
 * so it must be called once per frame; with speed 4 the clock reaches 1 about 0.25 s after the
 * delay.
 */
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class AnimationData {
    readonly AnimationCurve animationCurve;
    readonly float delay;
    float time;
    readonly float speed;

    public AnimationData(AnimationCurve animationCurve, float delay, float speed) {
      this.animationCurve = animationCurve;
      this.delay = delay;
      this.speed = speed;
      time = 0;
    }

    public float Evaluate(float animationTime) {

      float evaluatation = 0;

      if (animationTime > delay) {
        evaluatation = animationCurve.Evaluate(time);
        time += Time.deltaTime * speed;
      }

      return Mathf.Clamp01(evaluatation);
    }

    public bool Ended() {
      return time >= 1;
    }

    public void ResetToBeginning() {
      time = 0;
    }
  }
}
