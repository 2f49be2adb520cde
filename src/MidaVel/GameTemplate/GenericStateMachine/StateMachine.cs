/*
 * Drives flow steps through a Unity Animator by setting a trigger and stepping the animator at
 * once. During that step, OnExitFlowStep clears currentState, and OnEnterFlowStep sets it and
 * pushes the entered state's hash for back navigation. A payload given with a trigger is held in
 * nextStatePayload only during that synchronous update, so OnEnterFlowStep can pass it to the
 * manager's onNewState delegate. State errors are reported through onError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MidaVel.GameTemplate.GenericStateMachine
{
	public class StateMachine
	{
		/// <summary>
		/// Mirrors stateNavigationStack with state id strings for error messages; each push and pop
		/// on one stack is repeated on the other.
		/// </summary>
		private class DebugHelper
		{
			public Stack<string> stateNavigationStack;
			public string managerName;
		}
		
		private readonly Stack<int> stateNavigationStack = new Stack<int>();
		private readonly NewStateDelegate onNewState;
		private readonly OnErrorDelegate onError;
		
		private Animator animator;
		private StateBehaviour currentState;
		private object nextStatePayload;
		private DebugHelper debugHelper;

		public StateMachine(IStateMachineManager manager, Animator stateMachine, NewStateDelegate onNewSate, OnErrorDelegate onErrorCallback)
		{
			onError = onErrorCallback;
			onNewState = onNewSate;
			animator = stateMachine;
			debugHelper = new DebugHelper
			{
				managerName = manager.ToString(), stateNavigationStack = new Stack<string>()
			};
			ValidateTransitions(stateMachine);
		}

		internal void SetInitialState(string triggerName, object statePayload = null)
		{
			Reset();
			nextStatePayload = statePayload;
			
			animator.SetTrigger(triggerName);
			// Update with a one second delta makes the triggered transition complete within this
			// call, so the payload is still set when the new state is entered.
			animator.Update(1);
			nextStatePayload = null;
		}

		internal void Reset()
		{
			debugHelper.stateNavigationStack.Clear();
			stateNavigationStack.Clear();
			currentState = null;
			nextStatePayload = null;
			animator.Rebind();
		}

		public void SetStateTrigger(string name)
		{
			animator.SetTrigger(name);
		}
		
		internal void SetStateBool(string name, bool value)
		{
			animator.SetBool(name, value);
		}

		internal void SetStateInteger(string name, int value)
		{
			animator.SetInteger(name, value);
		}

		internal void ActivateNextStep(string triggerName, object statePayload = null)
		{
			if (currentState == null)
			{
				onError($"Logic error when going to next step. Current state is null. Either you forgot to initilize or enter/exit last step did not go well. Manager: {debugHelper.managerName}, Trigger: {triggerName}, State Stack Count: {stateNavigationStack.Count()}, State Name: {debugHelper.stateNavigationStack.Peek()}", null);
				return;
			}
				
			// When the current state's condition is not met, no trigger is set and nothing
			// happens.
			if (currentState.ConditionMet())
			{
				nextStatePayload = statePayload;
				StateBehaviour tempState = currentState ;
				
				animator.SetTrigger(triggerName);
				animator.Update(1);
				
				// onNewState sets up the currentState.
				if (tempState == currentState)
				{
					onError($"state machine did not transition to new state. Manager: {debugHelper.managerName}, Trigger: {triggerName}, State Count: {stateNavigationStack.Count()}, State Name: {debugHelper.stateNavigationStack.Peek()}", null);
				}
				
				nextStatePayload = null;
			}
		}
		
		internal void OnExitFlowStep(StateBehaviour state, int stateHash)
		{
			if (currentState != state)
			{
				onError($"State Exit Error. The state that has exited does not match the state current open in thte state machine. Manager: {debugHelper.managerName}, State Stack Count: {stateNavigationStack.Count()}, State Name: {debugHelper.stateNavigationStack.Peek()}", null);
				return;
			}
			
			currentState = null;
		}

		internal void OnEnterFlowStep(StateBehaviour state, int stateHash)
		{
			if (currentState != null)
			{
				onError($"State Enter Error. Last state need to exit before entering a new state. Manager: {debugHelper.managerName}, State Stack Count: {stateNavigationStack.Count()}, State Name: {debugHelper.stateNavigationStack.Peek()}", null);
				return;
			}

			debugHelper.stateNavigationStack.Push(state.stateId.Value);
			stateNavigationStack.Push(stateHash);
			currentState = state;
			
			if (currentState.stateId != StateId.NONE)
			{
				onNewState(currentState.stateId, nextStatePayload);
			}
		}

		internal float GetProgress(int totalSteps) {

			// With statePosition 3 and totalSteps 6 this returns 0.5; with no current state it
			// returns 0, and totalSteps 0 gives a float infinity or NaN rather than an exception.
			int stepCount = currentState != null ? currentState.statePosition : 0;
			return (float)stepCount / (float)totalSteps;
		}

		internal bool CanGoBack()
		{
			// More than one entry is needed because GoBack pops both the current state and the one
			// before it.
			return stateNavigationStack.Count > 1;
		}
		
		internal void GoBack()
		{
			stateNavigationStack.Pop(); // discard if prev. state popup
			debugHelper.stateNavigationStack.Pop(); 
			// For a stack A, B, C this pops C and B and plays B; entering B again pushes it back,
			// leaving A, B.
			int hashKey = stateNavigationStack.Pop();
			debugHelper.stateNavigationStack.Pop();
			animator.Play(hashKey);
		}

		internal void PopStates(int count) {
			// Stops early once the stack is empty; a count of zero or less pops nothing.
			while (count-- > 0 &&  stateNavigationStack.Any()) {
				stateNavigationStack.Pop();
				debugHelper.stateNavigationStack.Pop();
			}
		}

		void ValidateTransitions(Animator animator)
		{
		}
	}
}
