/*
 * Passes a lerp between from and to into the target callback, done once time reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class FloatAnimator : IAnimator {

    public float from;
    public float to;
    public Action<float> target;

    public bool Animate(float time) {
      target(Mathf.Lerp(from, to, time));
      return time >= 1;
    }
  }
}
