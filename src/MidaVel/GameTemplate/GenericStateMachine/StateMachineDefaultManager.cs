/*
 * Owns a StateMachine over its Animator and maps each StateId to an IState. The machine calls
 * OnNewState, which deactivates the old state and activates the new one. For MonoBehaviour states,
 * it toggles their game objects between the Will and Did hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	[RequireComponent(typeof(Animator))]
	public class StateMachineDefaultManager : MonoBehaviour, IStateMachineManager
	{
		[SerializeField]
		private bool IsMonoBehaviourSelfContained = false;
		
		[SerializeField]
		private Animator stateMachineAnimator;

		protected Dictionary<StateId, IState> states;
		protected IState currentState;

		public StateMachine StateMachine { get; private set; }
	

		protected virtual void Awake()
		{
			StateMachine = new StateMachine(this, stateMachineAnimator, OnNewState, OnError);
		
			if (IsMonoBehaviourSelfContained)
			{
				GetMonoBehaviourStates();
			}
		}

		protected void GetMonoBehaviourStates()
		{
			var children = GetComponentsInChildren<StateView>(includeInactive: true);

			// States with StateId.NONE are left out, and a duplicate id makes ToDictionary throw.
			var states = children.Cast<IState>().Where(o => o.GetStateId() != StateId.NONE).ToArray();
			SetStates(states);
		}

		public virtual void SetStates(IState[] newStates)
		{
			states = newStates.ToDictionary(s => s.GetStateId());
			
			SetupStates(states);
		}

		internal void AddState(IState state)
		{
			// Throws on a duplicate id, and fails if SetStates has not yet created the dictionary.
			states.Add(state.GetStateId(), state);
		}

		protected virtual void SetupStates(Dictionary<StateId,IState> states)
		{
			foreach (var data in states)
			{
				var o = data.Value;
				
				if (o is MonoBehaviour mb)
				{
					// Every state starts inactive until OnNewState shows it.
					mb.gameObject.SetActive(false);
				}

				data.Value.Init(this, OnError);
			}
		}

		protected virtual void OnError(string errorMessage, object obj)
		{
			Debug.LogError($"ERROR. Message: {errorMessage}, object: {obj}");
		}

		protected virtual void OnNewState(StateId stateId, object statePayload)
		{
			if (currentState != null)
			{
				currentState.WillDeactivate();
				
				if (currentState is MonoBehaviour mb)
				{
					mb.gameObject.SetActive(false);
				}
				currentState.DidDeactivate();
			}

			
			// Throws if stateId has no entry; NONE never arrives here because StateMachine skips
			// onNewState for it.
			currentState = states[stateId];
			
			currentState.WillActivate(statePayload);
			
			if (currentState is MonoBehaviour m)
			{
				m.gameObject.SetActive(true);
			}
			
			currentState.DidActivate();
		}

		public virtual void GoBack(object payload = null)
		{
			StateMachine.GoBack();
		}
	}
}
