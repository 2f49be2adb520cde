/*
 * Drives the child flow's views. SetupButtons lets each state view register its handlers in the
 * popup's action table. Begin resets the machine to its initial state and then fires Add or Edit.
 */
using MidaVel.GameTemplate.GenericStateMachine;
using MidaVel.PopupMediator;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildFlowStateMachine : StateMachineDefaultManager
    {
        internal void SetupButtons(Dictionary<string, System.Action<object>> availableActions)
        {
            // Every registered state must be a StateView, or the cast throws.
            foreach (var s in states)
            {
                ((StateView)s.Value).AssignButtonActions(availableActions);
            }
        }

        internal void Begin(AddChildFlowPopup.AddChildFlowVO.Behaviour behaviour)
        {
            // The initial state is set first, so each Show starts from the same place no matter
            // where the previous run ended.
            StateMachine.SetInitialState(AddChildFlowTriggers.InitiateFlow, null);
            string trigger = behaviour == AddChildFlowPopup.AddChildFlowVO.Behaviour.Add ? AddChildFlowTriggers.Add : AddChildFlowTriggers.Edit;
            StateMachine.ActivateNextStep(trigger, null);
        }
    }
}
