using UnityEngine;

public class Animatable : MonoBehaviour 
{
	/** The Animation Component */
	public Animation anim;
	public Animator animator;

	/** Cached Animation Data */
	public AnimationData animationData;

	/** Is there an animation curve added? if not.. return */
	public bool hasAnimation;
	
	/** Called when the animation starts */
	public virtual void OnAnimationStart()
	{
		
	}
	
	/** Called when the animation ends */
	public virtual void OnAnimationEnd()
	{
		
	}
	/// <summary>
	/// Scrubs the current state on layer 0 to normalized time t and updates the animator right
	/// away.
	/// </summary>
	public void GetAnimation (float t)
	{
		if(animator != null)
		{
			var state = animator.GetCurrentAnimatorStateInfo(0);
			animator.Play(state.shortNameHash, 0, t);
			animator.Update(Time.deltaTime);
		}
	}
	
	public float GetAnimationRotation(float t, float startRotation, float? forcedEndRotation = null)
	{
		// Smooths t with Hermite easing before it is applied.
		t = Mathfx.Hermite(0.0f, 1.0f, t);
		if(animationData.rotations == 0)
		{
			return forcedEndRotation.HasValue ? forcedEndRotation.Value : startRotation;
		}
		
		//First find max number of rotations:
		var numRot = (float)animationData.rotations * 360;
		var end = numRot + startRotation;
		var endMod360 = end % 360;
		
		// Adjusts the total turn so that, after the full spins, the angle lands on a multiple of
		// 360, taking the nearer side. Example: 2 rotations from 30 gives end 750, 750 % 360 = 30,
		// so the total becomes 720 - 30 = 690 and the angle ends at 720.
		if(Mathf.Abs(endMod360) > 180)
		{
			numRot += Mathf.Sign(endMod360) * (360 - Mathf.Abs(endMod360));
		}
		else{
			numRot -= endMod360;
		}

		if(forcedEndRotation.HasValue)
		{
			numRot += forcedEndRotation.Value;
		}
		
		return startRotation + t * numRot;
	}
	
	/** Gets a point in a Bezier curve on a specific path. */
	public Vector3 GetAnimationPoint(float t)
	{
		var i = 0;
		// At t of 1 or more, the last cubic segment, starting at PointCount - 4, is evaluated at
		// its end. Otherwise t picks segment floor(t * CurveCount), and i * 3 gives its first
		// control point because neighbouring segments share endpoints.
		if (t >= 1f) {
			t = 1f;
			i = animationData.PointCount - 4;
		}
		else {
			t = Mathf.Clamp01(t) * animationData.CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return Bezier.GetPoint(
			animationData.GetPoint(i), 
			animationData.GetPoint(i + 1),
			animationData.GetPoint(i + 2), 
			animationData.GetPoint(i + 3), t
		);	
	}
	
	/** Gets a point in a Bezier curve on a specific path. */
	public Vector3 GetAnimationPoint(float t, float z)
	{
		var vector = GetAnimationPoint(t);
		vector.z = z;
		return vector;
	}
	
	/** Gets a velocity (voluem) in a Bezier curve on a specific path. */
	public Vector3 GetAnimationVelocity(float t)
	{
		var i = 0;
		if (t >= 1f) {
			t = 1f;
			i = animationData.PointCount - 4;
		}
		else {
			t = Mathf.Clamp01(t) * animationData.CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return Bezier.GetFirstDerivative(
			animationData.GetPoint(i), 
			animationData.GetPoint(i + 1),
			animationData.GetPoint(i + 2), 
			animationData.GetPoint(i + 3), t
		);	
	}
	
	/** Gets a direction in a Bezier curve on a specific path. */
	public Vector3 GetAnimationDirection(float t)
	{
		return GetAnimationVelocity(t).normalized;	
	}
	
	/** Adds the animation clip to play if animation based. */
	public void AddAnimation()
	{
		if(anim == null){
			anim = gameObject.AddComponent<Animation>();
		}
		anim.clip = animationData.animationClip;
	}

	public void SetCardToStartOfAnimation()
	{	
		this.transform.localPosition = GetAnimationPoint(0);
		// animator must be set here, unlike in GetAnimation, which checks it for null.
		var state = animator.GetCurrentAnimatorStateInfo(0);
		this.animator.Play(state.shortNameHash, 0, 0);
	}
}
