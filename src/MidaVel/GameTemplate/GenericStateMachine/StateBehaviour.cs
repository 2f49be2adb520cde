using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	/// <summary>
	/// Animator state behaviour that reports state enter and exit to the StateMachine held by the
	/// IStateMachineManager on the same GameObject.
	/// </summary>
	public class StateBehaviour : StateMachineBehaviour
	{
		// Note: hack to get it not to complain that this specific field does not exist.
		// Note: we will never call it with a different type that will lead to referential equality issues here
		[StateIdQualifier(typeof(StateId))]
	    public StateId stateId;
	    public int statePosition;
	    
		protected IStateMachineManager manager;
		protected StateMachine stateMachineController;

		private bool isInit;

		/// <summary>
		/// If the manager is missing the error is logged and reading StateMachine then throws a
		/// NullReferenceException.
		/// </summary>
		private void Init (Animator animator)
		{
			// Set before the lookup, so a failed lookup is not retried on later enters.
			isInit = true;
			
			manager = animator.GetComponent<IStateMachineManager> ();

			if (manager == null)
			{
				Debug.LogError ("state behaviour could not find state mangager on animator object. Make sure your statemachine manager and its statemachine (Animator) is on the same game object");
			}
			
			stateMachineController = manager.StateMachine;
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (!isInit)
			{
				Init (animator);
			}
			
			base.OnStateEnter (animator, stateInfo, layerIndex);
			stateMachineController.OnEnterFlowStep (this, stateInfo.shortNameHash);
		}
		

		/// <summary>
		/// Relies on OnStateEnter having run first; exit without a prior enter finds
		/// stateMachineController null.
		/// </summary>
		public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit (animator, stateInfo, layerIndex);
			stateMachineController.OnExitFlowStep (this, stateInfo.shortNameHash);
		}
		
		
		internal bool ConditionMet()
		{
			return true;
		}
	}
}
