/*
 * Fixes the run order for object animations. Animate brackets the subclass's DoAnimate with the
 * animatable's start and end hooks, the IsPlaying flag and the callback.
 */
using System.Collections;
using UnityEngine;

public class ObjectAnimation : BaseAnimation
{
	protected sealed override IEnumerator Animate()
	{
		// A skipped animation returns before any hook, state change or callback.
		if (Skip)
		{
			yield break;
		}

		IsPlaying = true;
		animatable.OnAnimationStart();
		yield return DoAnimate();
		// The callback runs before OnAnimationEnd; if the coroutine is stopped during DoAnimate,
		// neither runs.
		if (callback != null)
		{
			callback();
		}

		animatable.OnAnimationEnd();
		IsPlaying = false;
		yield break;
	}

	protected override IEnumerator DoAnimate()
	{
		yield break;
	}
}
