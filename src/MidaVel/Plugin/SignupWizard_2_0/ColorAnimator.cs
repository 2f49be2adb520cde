/*
 * Sets the graphic's colour to a lerp between from and to, done once time reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class ColorAnimator : IAnimator {

    public Graphic graphic;
    public Color from;
    public Color to;

    public bool Animate(float time) {

      graphic.color = Color.Lerp(from, to, time);

      return time >= 1;
    }
  }
}
