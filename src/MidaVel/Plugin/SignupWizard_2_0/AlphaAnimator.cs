/*
 * Lerps alpha between from and to on whichever of the CanvasGroup and Graphic is assigned, and
 * reports done once time reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class AlphaAnimator : IAnimator {

    public Graphic graphic;
    public CanvasGroup canvasGroup;
    public float from;
    public float to;

    public bool Animate(float time) {

      if (canvasGroup) {
        canvasGroup.alpha = Mathf.Lerp(from, to, time);
      }
      if (graphic) {
        var c = graphic.color;
        c.a = Mathf.Lerp(from, to, time);
        graphic.color = c;
      }

      return time >= 1;
    }
  }
}
