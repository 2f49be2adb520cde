using UnityEngine;

namespace Midavel.GameTemplate.Animation
{
#if DUPLICATE // IAnimationStateTrigger.cs holds the interface
	public interface IAnimationStateTrigger
	{
		void AnimationStateEnter(string objectId, Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
		void AnimationStateExit(string objectId, Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	}
#endif

	/// <summary>
	/// Forwards state enter and exit on its animator state to every IAnimationStateTrigger
	/// component on the Animator's GameObject, tagged with the configured id.
	/// </summary>
	public class AnimationStateTrigger : StateMachineBehaviour
	{
		[SerializeField]
		private string id;
		private bool isInit;

		private IAnimationStateTrigger[] controller;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

			CheckInit(animator);

			if (controller != null)
			{
				foreach (IAnimationStateTrigger control in controller)
				{
					control.AnimationStateEnter(id, animator, stateInfo, layerIndex);
				}
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);

			CheckInit(animator);

			if (controller != null)
			{
				foreach (IAnimationStateTrigger control in controller)
				{
					control.AnimationStateExit(id, animator, stateInfo, layerIndex);
				}
			}
		}

		/// <summary>
		/// Components are looked up once on first callback; ones added to the animator later are
		/// not picked up.
		/// </summary>
		private void CheckInit(Animator animator)
		{
			if (isInit)
				return;
			
			isInit = true;
			controller = animator.GetComponents<IAnimationStateTrigger>();
		}
	}
}
