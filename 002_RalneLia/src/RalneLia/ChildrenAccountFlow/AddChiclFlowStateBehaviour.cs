using UnityEngine;
using MidaVel.GameTemplate.GenericStateMachine;
using MidaVel.PopupMediator;


namespace RalneLia.ChildrenAccountFlow
{
    public class AddChiclFlowStateBehaviour : StateBehaviour
    {
    }
}
