/*
 * Loops a sprite's glow alpha along a curve, one pass per curveTime seconds, by having each pass
 * start the next coroutine when it ends.
 */
using System.Collections;
using UnityEngine;

public class WorldmapGlow : MonoBehaviour
{
	[Header("References")]
	[SerializeField]
	private SpriteRenderer glowRenderer;

	[Header("Settings")]
	[SerializeField]
	private AnimationCurve glowCurve = new AnimationCurve(new Keyframe(0,0), new Keyframe(.5f,1), new Keyframe(1,0));

	[SerializeField]
	private float curveTime = 1;

	private void Start()
	{
		StartCoroutine(GlowRoutine());
	}

	IEnumerator GlowRoutine()
    {
        float t = 0;
        // Color is a struct, so the edited copy must be assigned back to the renderer each time.
        Color glowColor = glowRenderer.color;
        glowColor.a = glowCurve.Evaluate(t);
        glowRenderer.color = glowColor;

        while (t < 1)
        {
            // With curveTime 2, t reaches 1 after about two seconds of frames.
            t += Time.deltaTime / curveTime;
            yield return null;

            glowColor.a = glowCurve.Evaluate(t);
            glowRenderer.color = glowColor;
        }

        // t may end slightly past 1, for example 1.02, so one more frame applies the final curve
        // value before the next pass starts from 0.
        yield return null;
        glowColor.a = glowCurve.Evaluate(t);
        glowRenderer.color = glowColor;

        StartCoroutine(GlowRoutine());
    }
}
