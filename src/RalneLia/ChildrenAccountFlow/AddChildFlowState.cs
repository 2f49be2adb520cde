/*
 * Base view for the child flow states. It carries the view's state id and gives subclasses the
 * manager typed as AddChildFlowStateMachine.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.GameTemplate.GenericStateMachine;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildFlowState : StateView
    {
        [StateIdQualifier(typeof(AddChildFlowStateIds))]
        public AddChildFlowStateIds stateId;

        protected AddChildFlowStateMachine Manager => (AddChildFlowStateMachine)manager;
    }
}
