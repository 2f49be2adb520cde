/*
 * String ids naming the six views of the child flow for the generic state machine: add, edit and
 * delete, each with a matching done view.
 */
using MidaVel.GameTemplate.GenericStateMachine;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildFlowStateIds : StateId
    {
        public const string AddChild   = "AddChild";
        public const string EditChild = "EditChild";
        public const string DeleteChild = "DeleteChild";
        public const string AddDone     = "AddDone";
        public const string EditDone = "EditDone";
        public const string DeleteDone = "DeleteDone";
    }
}
