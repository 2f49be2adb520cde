using UnityEngine;

namespace Midavel.GameTemplate.Animation
{
    /// <summary>
    /// Interface for animation state triggers.
    /// </summary>
    public interface IAnimationStateTrigger
    {
        /// <summary>
        /// Called when animation enters a new state
        /// </summary>
        /// <param name="id">Id of state</param>
        /// <param name="animator">Animator that calls us</param>
        /// <param name="stateInfo">State that the animation is leaving</param>
        /// <param name="layerIndex">Layer</param>
        void AnimationStateEnter(string id, Animator animator, AnimatorStateInfo stateInfo, int layerIndex);

        /// <summary>
        /// Called when animation leaves state. Previous state is transitioned away from.
        /// </summary>
        /// <param name="id">Id of state</param>
        /// <param name="animator">Animator that calls us</param>
        /// <param name="stateInfo">State that the animation is entering</param>
        /// <param name="layerIndex">Layer</param>
        void AnimationStateExit(string id, Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
