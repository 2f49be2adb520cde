/*
 * Carries an AddChildFlowStateIds state id on a generic state-machine behaviour, the same pairing
 * AddChildFlowState uses for its views.
 */
using UnityEngine;
using MidaVel.GameTemplate.GenericStateMachine;
using MidaVel.PopupMediator;


namespace RalneLia.ChildrenAccountFlow
{
    public class AddChiclFlowStateBehaviour : StateBehaviour
    {
        [StateIdQualifier(typeof(AddChildFlowStateIds))]
        public AddChildFlowStateIds stateId;
    }
}
