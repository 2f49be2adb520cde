/*
 * Builds and plays slide-and-fade transitions for a step's content groups. Each visible group's
 * objects are reparented into a holder RectTransform, and the group gets a position animator and a
 * CanvasGroup alpha animator driven by a staggered AnimationData. AnimationController then plays
 * all such groups together and remounts their objects when done. Steps must go through
 * AnimateStepIn or AnimateStepOut so that Init saves the original parents before any reparenting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class InOutContentAnimationController {

    internal InOutContentAnimationSetup animationSetup;
    AnimationController animationController;
    List<RectTransform> holdersList = new List<RectTransform>();

    public InOutContentAnimationController(AnimationController ac, InOutContentAnimationSetup setup) {
      animationController = ac;
      animationSetup = setup;
    }

    internal void AnimateStepIn(InOutContentSetup stepAnimator, Action onFinished) {

      // When no groups have animators, onFinished is called at once.
      if (PreparePageAnimation(stepAnimator, onFinished))
        AnimatePageIn(stepAnimator.pageGroups, holdersList, onFinished);
    }

    internal void AnimateStepOut(InOutContentSetup stepAnimator, Action onFinished) {
      if (PreparePageAnimation(stepAnimator, onFinished))
        AnimatePageOut(stepAnimator.pageGroups, holdersList, onFinished);
    }

    /// <summary>
    /// A null step counts as having nothing to animate: the callback fires at once and false tells
    /// the caller to skip the animation.
    /// </summary>
    bool PreparePageAnimation(InOutContentSetup stepAnimator, Action onFinished) {
      //just in case it is empty get onFinished and return.
      if (stepAnimator == null) {
        onFinished();
        return false;
      }

      stepAnimator.Init();

      PrepareHolderList(stepAnimator.pageGroups.Length);//make sure we have some holders
      return true;
    }

    /// <summary>
    /// Holders are kept across steps and the list only grows. The first entry is groupHolderPrefab
    /// itself and the rest are clones beside it under the same parent, so with count 3 the list is
    /// the template plus two copies.
    /// </summary>
    public void PrepareHolderList(int count) {
      if (holdersList.Count == 0) {
        holdersList.Add(animationSetup.groupHolderPrefab);
      }
      while (holdersList.Count < count) {
        RectTransform holder = MonoBehaviour.Instantiate(animationSetup.groupHolderPrefab, animationSetup.groupHolderPrefab.parent, false);
        holdersList.Add(holder);
      }

      // Zeroing resets holders that an earlier run left displaced, such as an out animation that
      // ended animateOutDistance to the left.
      foreach (var holder in holdersList) {
        holder.transform.localPosition = Vector3.zero;
      }
    }

    internal void AnimatePageIn(InOutContentContainer[] pageGroups, List<RectTransform> holdersList, Action onFinished) {
      // Preparation must run first, since it is what fills in the animators that the query below
      // filters on.
      PrepareAnimateInAnimations(pageGroups, holdersList.GetEnumerator());

      var groupsWithAnimators = from @group in pageGroups
                                where @group.animators != null
                                where @group.animators.Any()
                                select @group;

      if (groupsWithAnimators.Any()) {
        animationController.Animate(groupsWithAnimators.ToList(), onFinished);
      } else {
        onFinished();
      }
    }

    private void PrepareAnimateInAnimations(InOutContentContainer[] pageGroups, IEnumerator<RectTransform> holders) {
      float delay = 0;

      foreach (InOutContentContainer pageGroup in pageGroups) {
        // Groups whose objects are all missing or inactive are skipped, so they take no holder and
        // add no delay.
        if (pageGroup.groupObjects.All(o => o.gameObject == null || !o.gameObject.activeInHierarchy || !o.gameObject.activeSelf))
          continue;
        holders.MoveNext();

        PrepareAnimationIn(pageGroup, holders.Current, animationSetup.SpeedAnimateInOut, delay);
        // Each shown group starts 0.07 s after the one before, so the third one shown waits 0.14
        // s.
        delay += 0.07f;
      }
    }

    public void PrepareAnimationIn(InOutContentContainer pageGroup, RectTransform rectGroup, float speed, float delay) {
      pageGroup.animationData = new AnimationData(animationSetup.inOutAnimationCurve, delay, speed);

      // The start offset is the largest world-x gap between the left edge of animateInFromHere and
      // an object's left edge; objects at x 100 and 200 with the reference at 500 give 400, so the
      // group starts 400 units to the right.
      float maxOffset = float.MinValue;
      foreach (var pageObject in pageGroup.groupObjects) {
        Vector3[] corners = new Vector3[4];
        pageObject.GetWorldCorners(corners);
        Vector3[] inFromHereCorners = new Vector3[4];
        animationSetup.animateInFromHere.GetWorldCorners(inFromHereCorners);
        float offset = inFromHereCorners[0].x - corners[0].x;
        maxOffset = Mathf.Max(maxOffset, offset);
      }

      foreach (var pageObject in pageGroup.groupObjects) {

        // Passing true keeps each object's world position, so it stays put on screen while
        // becoming a child of the holder and then moves with it.
        pageObject.SetParent(rectGroup, true);
      }

      IAnimator tAnimator = new LocalPositionAnimator() {
        rect = rectGroup,
        startPosition = rectGroup.transform.localPosition + Vector3.right * maxOffset,
        endPosition = rectGroup.transform.localPosition
      };

      // GetComponent can return null here, in which case AlphaAnimator changes nothing.
      IAnimator tAlphaAnimator = new AlphaAnimator() {
        canvasGroup = rectGroup.GetComponent<CanvasGroup>(),
        from = 0f,
        to = 1f
      };

      pageGroup.animators = new List<IAnimator>() { tAnimator, tAlphaAnimator };

    }
    internal void AnimatePageOut(InOutContentContainer[] pageGroups, List<RectTransform> holdersList, Action onFinished) {
      PrepareAnimateOutAnimations(pageGroups, holdersList.GetEnumerator());

      var groupsWithAnimators = from @group in pageGroups
                                where @group.animators != null
                                where @group.animators.Any()
                                select @group;

      if (groupsWithAnimators.Any()) {
        animationController.Animate(groupsWithAnimators.ToList(), onFinished);
      } else {
        onFinished();
      }
    }

    private void PrepareAnimateOutAnimations(InOutContentContainer[] pageGroups, IEnumerator<RectTransform> holders) {
      float delay = 0;

      foreach (InOutContentContainer pageGroup in pageGroups) {
        if (pageGroup.groupObjects.All(o => o.gameObject == null || !o.gameObject.activeInHierarchy || !o.gameObject.activeSelf))
          continue;
        holders.MoveNext();
        PrepareAnimationOut(pageGroup, holders.Current, animationSetup.SpeedAnimateInOut, delay);
        delay += 0.07f;
      }
    }

    public void PrepareAnimationOut(InOutContentContainer pageGroup, RectTransform rectGroup, float speed, float delay) {
      pageGroup.animationData = new AnimationData(animationSetup.inOutAnimationCurve, delay, speed);

      foreach (var pageObject in pageGroup.groupObjects) {

        pageObject.SetParent(rectGroup, true);
      }

      // Mirrors the in animation: the holder slides animateOutDistance to the left of its rest
      // position while fading from 1 to 0.
      IAnimator tAnimator = new LocalPositionAnimator() {
        rect = rectGroup,
        startPosition = rectGroup.transform.localPosition,
        endPosition = rectGroup.transform.localPosition + Vector3.left * animationSetup.animateOutDistance
      };

      IAnimator tAlphaAnimator = new AlphaAnimator() {
        canvasGroup = rectGroup.GetComponent<CanvasGroup>(),
        from = 1f,
        to = 0f
      };

      pageGroup.animators = new List<IAnimator>() { tAnimator, tAlphaAnimator };

    }
  }
}
