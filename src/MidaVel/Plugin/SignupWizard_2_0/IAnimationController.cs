/*
 * Contracts for signup-wizard animation: a controller runs one animator, a list of them, or
 * grouped in and out page content, then calls onFinished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public interface IAnimationController
	{

		void Animate(AnimationData animationData, IAnimator animator, System.Action onFinished);
		void Animate(List<AnimationData> animationData, List<IAnimator> animator, System.Action onFinished);
		void Animate(List<InOutContentContainer> pageGroups, System.Action onFinished);

	}

	public interface IAnimator
	{
		bool Animate(float animationTime);

	}
}
