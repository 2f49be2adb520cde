/*
 * Trigger names the child flow's state machine moves on: AddChild fires Done, the add done view
 * fires Add, and DeleteChild fires Done and Cancel.
 */
namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildFlowTriggers
    {
        //PopupTriggers
        //normal flow states
        public const string InitiateFlow = "InitiateFlow";
        public const string Edit = "Edit";
        public const string Add = "Add";
        public const string Done = "Done";
        public const string Delete = "Delete";
        public const string Cancel = "Cancel";
    }
}
