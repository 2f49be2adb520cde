/*
 * Scales its transform toward a pressed or released scale when OnClickDown, OnClickUp or OnClick
 * is called. One coroutine runs at a time: each call stops the running one and animates from the
 * current scale. A release during a press therefore continues from the partial scale instead of
 * jumping.
 */
using System.Collections;
using UnityEngine;

public class ClickEffect : MonoBehaviour
{
    IEnumerator animationRoutine;

    [SerializeField] Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);

    [SerializeField] Vector3 depressedScale = Vector3.one;

    [SerializeField] [Range(0f, 1f)] float clickDownTime = 0.1f;
    [SerializeField] AnimationCurve clickDownCurve = new AnimationCurve(new Keyframe[] {
        new Keyframe(0, 1), new Keyframe(1, 0)
    });

    [SerializeField] [Range(0f, 1f)] float clickUpTime = 0.1f;
    [SerializeField] AnimationCurve clickUpCurve = new AnimationCurve(new Keyframe[] {
        new Keyframe(0, 0), new Keyframe(1, 1)
    });

    [SerializeField] [Range(0f, 1f)] float clickTime = 0.1f;
    [SerializeField] AnimationCurve clickCurve = new AnimationCurve(new Keyframe[] {
        new Keyframe(0, 0), new Keyframe(1, 1)
    });

    public void OnClickDown()
    {
        StopAnimating();

        animationRoutine = Animate(clickDownCurve, pressedScale, clickDownTime);
        StartCoroutine(animationRoutine);
    }

    public void OnClickUp()
    {
        StopAnimating();

        animationRoutine = Animate(clickUpCurve, depressedScale, clickUpTime);
        StartCoroutine(animationRoutine);
    }

    public void OnClick()
    {
        StopAnimating();

        animationRoutine = Animate(clickCurve, depressedScale, clickTime);
        StartCoroutine(animationRoutine);
    }

    void StopAnimating()
    {
        if (animationRoutine != null)
        {
            StopCoroutine(animationRoutine);
        }
    }

    /// <summary>
    /// Progress t advances by deltaTime/time each frame. For example, time 0.1 at 60 fps adds about
    /// 0.167 per frame, which is about six frames. With time 0 the step is infinite, so after one
    /// frame the scale jumps straight to endScale.
    /// </summary>
    IEnumerator Animate(AnimationCurve curve, Vector3 endScale, float time)
    {
        float t = 0f;
        var startScale = this.transform.localScale;

        while(t < 1f)
        {
            // Yields before the first write, so the first visible change comes a frame after the
            // call.
            yield return null;
            this.transform.localScale = Vector3.LerpUnclamped(startScale, endScale, t);
            t+= Time.deltaTime / time;
        }
        // Every lerp inside the loop used a t below 1, so the exact end scale is set here.
        this.transform.localScale = endScale;
    }
}
