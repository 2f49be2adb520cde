using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script applys appropriate Aspect Ratio based on given resolution to accommodate for both PHONE / TABLE devices.
/// As well as setting the width or height of the canvas to what is required.
/// </summary>
[RequireComponent(typeof(AspectRatioFitter))]
public class UI_SignupLandscapePortraitFitter : MonoBehaviour {

  private Camera cam;
  private float lastAspect;

  void Awake() {
    cam = Camera.main;
  }

  void Update() {

    if (cam == null) {
      cam = Camera.main;
    }
    // Resizes only when the aspect changes, so the anchors are not rewritten every frame.
    if (cam.aspect != lastAspect) {
      lastAspect = cam.aspect;
      SetSize(cam.aspect);
    }
  }

  /// <summary>
  /// Aspect is width divided by height. Above 0.75 the rect is centred on a zero-width vertical
  /// strip and the AspectRatioFitter sets its width. At 0.75 or below it stretches to the full
  /// parent.
  /// </summary>
  void SetSize(float aspect) {

    RectTransform rTrans = (RectTransform) transform;
    if (aspect > 0.75f) {
      GetComponent<AspectRatioFitter>().enabled = true;

      // Portrait
      rTrans.anchorMin = new Vector2(0.5f, 0);
      rTrans.anchorMax = new Vector2(0.5f, 1);
      rTrans.sizeDelta = Vector2.zero;

    } else {
      GetComponent<AspectRatioFitter>().enabled = false;

      // landscape
      rTrans.anchorMin = new Vector2(0, 0);
      rTrans.anchorMax = new Vector2(1, 1);
      rTrans.sizeDelta = Vector2.zero;
    }



  }
}
