/*
 * Holds one group of UI objects that animate together, with the parents and local positions saved
 * by Init so that Remount can restore them after the animation moved them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  [System.Serializable]
  public class InOutContentContainer {

    [SerializeField]
    public RectTransform[] groupObjects;
    [HideInInspector]
    public Vector3[] originalPositions;
    [HideInInspector]
    public RectTransform[] originalParents;
    [HideInInspector]
    public AnimationData animationData;
    [HideInInspector]
    public List<IAnimator> animators;

    /// <summary>
    /// Needs Init to have run for the same groupObjects, since it reads the saved arrays by index.
    /// </summary>
    public void Remount() {
      for (int i = 0; i < groupObjects.Length; i++) {
        groupObjects[i].SetParent(originalParents[i], true);
        groupObjects[i].localPosition = originalPositions[i];
      }
    }

    internal void Init() {
      int l = groupObjects.Length;
      originalParents = new RectTransform[l];
      originalPositions = new Vector3[l];
      for (int i = 0; i < l; i++) {
        originalParents[i] = (RectTransform) groupObjects[i].parent;
        originalPositions[i] = groupObjects[i].localPosition;
      }
    }
  }
}
