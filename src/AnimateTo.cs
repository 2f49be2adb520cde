/*
 * Moves and rotates an Animatable along a cubic Bezier path held in its own AnimationData copy,
 * optionally playing a legacy Animation clip at the same time. The constructor loads the data by
 * Resources path, adds random dispersion to its duration and registers the clip. DoAnimate runs
 * inside the ObjectAnimation coroutine. It captures the start pose and rescales the path so its
 * endpoints span from→to. It then jitters the interior control points and steps position and
 * rotation each frame. The stationary constructor leaves isMoving false, so DoAnimate only waits
 * out the duration while the clip plays.
 */
using System;
using System.Collections;
using Random = UnityEngine.Random;



using UnityEngine;



public class AnimateTo : ObjectAnimation
{
	/// <summary>
	/// When true, the to and from getters replace z with -0.5; DoAnimate clears it before the final
	/// snap.
	/// </summary>
	public bool forceForward = false;
	private Vector3 _to;
	private Vector3 _from;
	protected float startRotation;
	protected float? forcedRotation;
	protected bool isMoving;
	protected bool useLocalSpace;
	protected Action callbackOnStart;


	/// <summary>
	/// Stationary variant: isMoving stays false, so no path is followed.
	/// </summary>
	public AnimateTo(Animatable animatableObject, string animationPath, Action callbackOnStart = null)
	{
		isMoving = false;
		this.callbackOnStart = callbackOnStart;
		this.forcedRotation = null;

		animatable = animatableObject;
		// Instantiate gives this animation its own AnimationData copy, so the point edits in
		// DoAnimate and ScaleFromTo do not write into the loaded resource.
		animatable.animationData = UnityEngine.Object.Instantiate<AnimationData>(Resources.Load<AnimationData>(animationPath));
		// Example: animationTime 1 and dispersion 0.2 give a duration anywhere from 0.8 to 1.2
		// seconds.
		animatable.animationData.animationTime += Random.Range(-animatable.animationData.animationTimeDispersion,
			animatable.animationData.animationTimeDispersion);
		if (animatable.animationData.animationClip != null)
		{
			// The legacy Animation component plays only legacy clips; an existing component is
			// reused, otherwise one is added.
			animatable.animationData.animationClip.legacy = true;
			animatable.anim = animatable.GetComponent<Animation>();
			if (animatable.anim == null)
			{
				animatable.anim = animatable.gameObject.AddComponent<Animation>();
			}

			animatable.anim.AddClip(animatable.animationData.animationClip,
				animatable.animationData.animationClip.name);
		}
	}

	public AnimateTo(Vector3 to, Animatable animatableObject, string animationPath, float? forcedRotation = null,
		Action callbackOnStart = null, bool useLocalSpace = false)
	{
		isMoving = true;
		this.to = to;
		this.callbackOnStart = callbackOnStart;
		this.forcedRotation = forcedRotation;
		this.useLocalSpace = useLocalSpace;
		animatable = animatableObject;
		animatable.animationData = UnityEngine.Object.Instantiate<AnimationData>(Resources.Load<AnimationData>(animationPath));
		animatable.animationData.animationTime += Random.Range(-animatable.animationData.animationTimeDispersion,
			animatable.animationData.animationTimeDispersion);
		if (animatable.animationData.animationClip != null)
		{
			animatable.animationData.animationClip.legacy = true;
			animatable.anim = animatable.GetComponent<Animation>();
			if (animatable.anim == null)
			{
				animatable.anim = animatable.gameObject.AddComponent<Animation>();
			}

			animatable.anim.AddClip(animatable.animationData.animationClip,
				animatable.animationData.animationClip.name);
		}
	}

	protected Vector3 to
	{
		get
		{
			// z is overridden only on read; the backing field keeps the assigned value.
			return forceForward ? new Vector3(_to.x, _to.y, -0.5f) : _to;
		}
		set { _to = value; }
	}
	
	protected Vector3 from
	{
		get { return forceForward ? new Vector3(_from.x, _from.y, -0.5f) : _from; }
		set { _from = value; }
	}

	protected override IEnumerator DoAnimate()
	{
		if (callbackOnStart != null)
		{
			callbackOnStart();
		}

		from = useLocalSpace ? animatable.transform.localPosition : animatable.transform.position;
		// Writes the backing field so the stored start z is 0, while the getter can still report
		// -0.5 under forceForward.
		_from.z = 0;
		startRotation = animatable.transform.rotation.eulerAngles.z;

		// Must run after from is captured, since the scale factors come from the distance between
		// from and to.
		ScaleFromTo();

		float t = 0;

		// A second dispersion is drawn here, on top of the one the constructor already added.
		float timeDispersion = Random.Range(-animatable.animationData.animationTimeDispersion,
			animatable.animationData.animationTimeDispersion);
		float previousTime = animatable.animationData.animationTime;
		animatable.animationData.animationTime += timeDispersion;
		string animName = string.Empty;
		if (animatable.anim != null && animatable.animationData.animationClip != null)
		{
			// Component.name returns the GameObject's name, so animName equals animatable.name
			// only when a clip was played here; otherwise it stays empty.
			animName = animatable.anim.name;
			// The clip speed is the ratio of the new duration to the previous one, e.g. 1.2 / 1.0
			// gives speed 1.2.
			animatable.anim[animatable.animationData.animationClip.name].speed = animatable.animationData.animationTime / previousTime;
			animatable.anim[animatable.animationData.animationClip.name].time = 0;
			animatable.anim.Play(animatable.animationData.animationClip.name);
		}

		if (animatable.anim != null && animatable.animationData.animationClip == null)
		{
			Debug.LogError("Could not play the animation clip as it doesn't exist!");
		}

		if (isMoving)
		{
			float curveScaleDispersion = Random.Range(-animatable.animationData.positionScaleRandomness,
				animatable.animationData.positionScaleRandomness);
			float curveOffsetDispersion = Random.Range(-animatable.animationData.positionOffsetRandomness,
				animatable.animationData.positionOffsetRandomness);
			// Holds the normalized chord from the first to the last control point.
			Vector3 perpendicular = (animatable.animationData.GetPoint(animatable.animationData.PointCount - 1) - animatable.animationData.GetPoint(0))
				.normalized;
			// Only interior points are changed, so the endpoints stay fixed. Each point is split
			// into its projection on the chord and its offset from the chord. The offset is scaled
			// by 1 + curveScaleDispersion, and the point is shifted along the chord direction by
			// curveOffsetDispersion. SetPoint also drags neighbouring handles when i is a multiple
			// of 3 and re-applies mode constraints.
			for (int i = 1; i < animatable.animationData.PointCount - 1; i++)
			{
				Vector3 point = animatable.animationData.GetPoint(i);
				Vector3 projection = Vector3.Project(point - animatable.animationData.GetPoint(0),
					animatable.animationData.GetPoint(animatable.animationData.PointCount - 1) - animatable.animationData.GetPoint(0));
				Vector3 closestPoint = point - (animatable.animationData.GetPoint(0) + projection);
				closestPoint *= 1 + curveScaleDispersion;
				point = animatable.animationData.GetPoint(0) + projection + closestPoint
				        + curveOffsetDispersion * perpendicular;
				animatable.animationData.SetPoint(i, point);
			}

			if (useLocalSpace)
			{
				// z is snapped to the target first and stays there; GetAnimationPoint also
				// receives to.z.
				animatable.transform.localPosition = new Vector3(animatable.transform.localPosition.x, animatable.transform.localPosition.y, to.z);
				// t accumulates frame time and can overshoot the duration on the last frame;
				// Clamp01 keeps the input in 0..1 even after the animationCurve remap.
				while (t < animatable.animationData.animationTime)
				{
					t += UnityEngine.Time.deltaTime;
					float normalizedTime = t / animatable.animationData.animationTime;
					if (animationCurve != null)
					{
						normalizedTime = animationCurve.Evaluate(normalizedTime);
					}

					animatable.transform.localPosition = from + animatable.GetAnimationPoint(Mathf.Clamp01(normalizedTime), to.z);
					animatable.transform.localRotation = Quaternion.Euler(Vector3.forward *
					        animatable.GetAnimationRotation(Mathf.Clamp01(normalizedTime),
					            startRotation,
					            forcedRotation));
					yield return null;
				}
				// forceForward is cleared before to is read, so the final snap uses the stored
				// target z rather than -0.5.
				forceForward = false;
				animatable.transform.localPosition = to;
			}
			else
			{
				animatable.transform.position = new Vector3(animatable.transform.position.x, animatable.transform.position.y, to.z);
				while (t < animatable.animationData.animationTime)
				{
					t += UnityEngine.Time.deltaTime;
					float normalizedTime = t / animatable.animationData.animationTime;
					if (animationCurve != null)
					{
						normalizedTime = animationCurve.Evaluate(normalizedTime);
					}

					animatable.transform.position = from + animatable.GetAnimationPoint(Mathf.Clamp01(normalizedTime), to.z);
					// Rotation is written to localRotation in both branches; only the position
					// differs between local and world space.
					animatable.transform.localRotation = Quaternion.Euler(Vector3.forward *
					        animatable.GetAnimationRotation(Mathf.Clamp01(normalizedTime),
					            startRotation,
					            forcedRotation));
					yield return null;
				}
				forceForward = false;
				animatable.transform.position = to;
			}
		}
		else
		{
			// Stationary case: only the clip, if any, plays for the randomized duration.
			yield return new WaitForSeconds(animatable.animationData.animationTime);
		}

		if (animatable.animationData.animationClip != null && animatable.anim != null)
		{
			// Stopping, setting time to the clip length and sampling leaves the object posed at
			// the clip's final frame.
			animatable.anim.Stop();
			animatable.anim[animatable.animationData.animationClip.name].time = animatable.animationData.animationClip.length;
			animatable.anim[animatable.animationData.animationClip.name].enabled = true;
			animatable.anim.Sample();
		}

		// Removes the Animation component whenever a clip was played, even one that existed
		// before.
		if (animatable.name == animName)
		{
			UnityEngine.Object.Destroy(animatable.anim);
		}
	}

	/// <summary>
	/// Rescales points 1..Count-1 per axis so the path spans the same x and y distance as from→to.
	/// Example: a path from (0,0) to (0.3,0.1) and a move of (3,2) give scales 10 and 20, turning
	/// (0.1,0.1) into (1,2). An axis with zero span in the path is left unscaled. Point 0 is not
	/// touched, so the span matches exactly when point 0 is at the origin, as Initialize sets it.
	/// SetPointRaw skips the handle constraints.
	/// </summary>
	private void ScaleFromTo()
	{
		Vector3 from = animatable.animationData.GetPoint(0);
		Vector3 to = animatable.animationData.GetPoint(animatable.animationData.PointCount - 1);
		float initialDistanceX = to.x - from.x;
		float initialDistanceY = to.y - from.y;
		float newInitialDistanceX = this.to.x - this.from.x;
		float newInitialDistanceY = this.to.y - this.from.y;
		float scaleX = newInitialDistanceX / initialDistanceX;
		float scaleY = newInitialDistanceY / initialDistanceY;
		for (int i = 1; i < animatable.animationData.PointCount; i++)
		{
			Vector3 point = animatable.animationData.GetPoint(i);
			if (initialDistanceX != 0)
			{
			point.x *= scaleX;
			}

			if (initialDistanceY != 0)
			{
			point.y *= scaleY;
			}

			animatable.animationData.SetPointRaw(i, point);
		}
	}
}
