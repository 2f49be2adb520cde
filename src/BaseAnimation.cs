/*
 * Base for coroutine-driven animations: Play starts Animate on the given MonoBehaviour, and
 * subclasses report progress through IsPlaying.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseAnimation
{
	public bool Skip = false;
	public bool isAdditive = false;
	public float delay = 0f;
	
	public Animatable animatable;
	public Action callback;

	public AnimationCurve animationCurve;

	private Coroutine routine;

	public bool IsPlaying { get; protected set; }

	public virtual void Play(MonoBehaviour owner)
	{
		// A previous run is stopped only while IsPlaying is set; Play and Stop must get the same
		// owner, since StopCoroutine acts on that owner's coroutines.
		if (IsPlaying && routine != null)
		{
			owner.StopCoroutine(routine);
		}
		
		routine = owner.StartCoroutine(Animate());
	}

	public virtual void Stop(MonoBehaviour owner)
	{
		IsPlaying = false;
		if (routine != null)
		{
			owner.StopCoroutine(routine);
		}
	}

	protected abstract IEnumerator Animate();
	protected abstract IEnumerator DoAnimate();
}
