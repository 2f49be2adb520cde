/*
 * Connects an Animator-driven flow graph to the popup. SignupStepState behaviours call
 * OnEnterFlowStep and OnExitFlowStep, which keep one current step and push each entered state hash
 * onto a back stack. The step's FlowState and pending payload are then forwarded to the popup.
 * ExitFlowStep fires a trigger and updates the Animator synchronously, so the next state's enter
 * callback runs while the payload is still set. GoBack replays the previous hash from the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Interface;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class StateMachineController
    {
        private readonly Action<ErrorCode> onError;
        private readonly Action<FlowState,object> onFlowStateUpdated;
        private Animator stateMachine;
        private Stack<int> stateNavigationStack = new Stack<int>();
        private SignupStepState currentStep;
        private object stepPayload;

        public StateMachineController(SignupController signupController, Animator stateMachine, Action<FlowState,object> onFlowStateUpdated, Action<ErrorCode> onError)
        {
            this.onError = onError;
            this.onFlowStateUpdated = onFlowStateUpdated;
            this.stateMachine = stateMachine;
            // The returned behaviour gets both controllers so the states can report enter and exit
            // back to this object.
            this.stateMachine.GetBehaviour<SignupStepState>().SetControllers(signupController,this);
        }

        internal void Clear()
        {
            stateNavigationStack.Clear();
            currentStep = null;
            stepPayload = null;
            stateMachine.Rebind();
        }
       
        public void SetStateTrigger(string name)
        {
            stateMachine.SetTrigger(name);
        }

        internal void SetStateBool(string name, bool value)
        {
            stateMachine.SetBool(name, value);
        }

        internal void ExitFlowStep(string action, object payload = null)
        {
            // Steps whose condition is not met ignore the exit request entirely.
            if (currentStep.ConditionMet())
            {
                stepPayload = payload;
                var oldStep = currentStep;
                stateMachine.SetTrigger(action);
                // The forced update makes the transition, and so OnEnterFlowStep, happen now; if
                // currentStep is unchanged afterwards, no transition matched.
                stateMachine.Update(1.0f);

                if (oldStep == currentStep)
                {
                    // Resetting the unused trigger stops it from firing a stray transition on a
                    // later frame.
                    stateMachine.ResetTrigger(action);
                    onError(ErrorCode.ErrorStateMachineTransitionError);
                }
                stepPayload = null;
            }
        }

        /// <summary>
        /// Requires CanGoBack, since Pop throws on an empty stack. Example: [A,B,C] pops C and B
        /// and plays B; entering B pushes it again, leaving [A,B].
        /// </summary>
        internal void GoBack()
        {
            stateNavigationStack.Pop();
            int destinationHash = stateNavigationStack.Pop();
            stateMachine.Play(destinationHash);
        }

        internal bool CanGoBack()
        {
            return stateNavigationStack.Count > 1;
        }

        internal float GetProgress(int totalSteps)
        {
            int current = currentStep != null ? currentStep.stepPosition : 0;
            // No current step gives 0; a totalSteps of 0 yields Infinity, or NaN when current is
            // also 0.
            return (float)current / (float)totalSteps;
        }

        internal int GetStep()
        {
            return currentStep!=null ? currentStep.stepPosition : 0;
        }

        internal void OnEnterFlowStep(SignupStepState flowStep, int stateHash)
        {
            if (currentStep != null)
            {
                // A second enter without an exit is logged and ignored, so nothing is pushed and
                // the popup is not told.
                Debug.LogError("logic error when entering sign up flow state. State has not exited (is not null)");
                return;
            }
            stateNavigationStack.Push(stateHash);
            currentStep = flowStep;
            onFlowStateUpdated(currentStep.flowState,stepPayload);
        }

        internal void OnExitFlowStep(SignupStepState flowStep, int stateHash)
        {
            if (currentStep != flowStep)
            {
                Debug.LogError("logic error when exiting sign up flow state. State does not match");
                return;
            }
            currentStep = null;
        }

        internal void PopStates(int count)
        {
            // A count larger than the stack just empties it; zero or a negative count pops
            // nothing.
            while (count-- > 0 && stateNavigationStack.Any())
            {
                stateNavigationStack.Pop();
            }
        }

        internal void ExitSignupFlow()
        {
            // The popup treats Exit as the signal to close, and the null payload is ignored.
            onFlowStateUpdated(FlowState.Get(FlowState.Exit),null);
        }
    }
}
