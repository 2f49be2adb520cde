/*
 * Inspector settings for the step transitions: easing curve, holder template, the reference edge
 * that groups slide in from, clock speed and slide-out distance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class InOutContentAnimationSetup : MonoBehaviour {

    public AnimationCurve inOutAnimationCurve;

    [Header("Animation objects")]
    public RectTransform groupHolderPrefab;
    public RectTransform animateInFromHere;

    [Header("Animation settings")]
    public float SpeedAnimateInOut = 4f;
    public float animateOutDistance = 100f;
  }
}
