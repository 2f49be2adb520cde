/*
 * Runs animators frame by frame in coroutines on this MonoBehaviour, giving each one progress from
 * AnimationData.Evaluate with the seconds elapsed since the start. A run ends on the first frame
 * where every animator reports done, and then the callback fires; the container overload first
 * calls Remount on each container. Because these are Unity coroutines, deactivating this
 * GameObject stops them and the callback is not called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class AnimationController : MonoBehaviour, IAnimationController {

    public void Animate(AnimationData animationData, IAnimator animator, Action onFinished) {
      StartCoroutine(AnimateCo(animationData, animator, onFinished));
    }

    IEnumerator AnimateCo(AnimationData animationData, IAnimator animator, Action onFinished) {
      bool finished = false;
      float elapsedTime = 0;
      while (!finished) {
        // Elapsed time is added after evaluating, so the first frame passes 0; with a delay of 0
        // the curve still waits a frame, since AnimationData needs time strictly above its delay.
        finished = animator.Animate(animationData.Evaluate(elapsedTime));
        elapsedTime += Time.deltaTime;
        yield return 0;
      }
      if (onFinished != null) {
        onFinished();
      }
    }

    public void Animate(List<AnimationData> animationData, List<IAnimator> animator, Action onFinished) {
      StartCoroutine(AnimateCo(animationData, animator, onFinished));
    }

    IEnumerator AnimateCo(List<AnimationData> animationData, List<IAnimator> animator, Action onFinished) {
      float elapsedTime = 0;
      bool finished = false;
      while (!finished) {
        finished = true;
        for (int i = 0; i < animator.Count; i++) {
          // Null entries are skipped and don't hold the run open; if all are null the loop ends
          // after one frame.
          if (animationData[i] == null || animator[i] == null) continue;
          var time = animationData[i].Evaluate(elapsedTime);
          finished &= animator[i].Animate(time);
        }
        elapsedTime += Time.deltaTime;
        yield return 0;
      }
      if (onFinished != null) {
        onFinished();
      }
    }

    public void Animate(List<InOutContentContainer> inOutContainers, Action onFinished) {
      StartCoroutine(AnimateCo(inOutContainers, onFinished));
    }

    IEnumerator AnimateCo(List<InOutContentContainer> inOutContainers, Action onFinished) {
      float elapsedTime = 0;
      bool finished = false;
      while (!finished) {
        finished = true;
        foreach (var inOutCOntainer in inOutContainers) {
          if (inOutCOntainer.animationData == null) continue;
          var time = inOutCOntainer.animationData.Evaluate(elapsedTime);
          foreach (var animator in inOutCOntainer.animators) {
            finished &= animator.Animate(time);
          }
        }
        elapsedTime += Time.deltaTime;
        yield return 0;
      }
      foreach (var inOutCOntainer in inOutContainers) {
        inOutCOntainer.Remount();
      }

      onFinished();
    }
  }
}
