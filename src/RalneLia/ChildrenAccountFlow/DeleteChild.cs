/*
 * Delete confirmation view. On enable it picks up the popup's child. OK moves to the Done state
 * and then dispatches a delete event carrying that child's guid. Cancel fires Cancel and closes
 * the popup.
 */
using MidaVel.Plugin.Backend;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalneLia.ChildrenAccountFlow
{
    public class DeleteChild : AddChildFlowState
    {
        [SerializeField]
        private PopupButton okButton;
        [SerializeField]
        private PopupButton cancelButton;

        /// <summary>
        /// OnEnable overwrites this only when the popup holds a non-null child; otherwise the
        /// previous value, initially an empty Child, is kept.
        /// </summary>
        private Child deleteChild = new Child();

        private Player player = new Player();

        public void OnEnable()
        {
            var deleteChildFlow = GetComponentInParent<AddChildFlowPopup>();

            player = AccountService.Player;

            if (null != deleteChildFlow.editThisChild)
            {
                deleteChild = deleteChildFlow.editThisChild;
            }
        }

        public override void AssignButtonActions(Dictionary<string, Action<object>> actions)
        {
            base.AssignButtonActions(actions);
            actions[okButton.uiAction] = OnDeletePressed;
            actions[cancelButton.uiAction] = OnCancelPressed;
        }

        private void OnDeletePressed(object obj)
        {
            // The Done transition runs before the delete event is dispatched, and the current
            // payload is passed through unchanged.
            manager.StateMachine.ActivateNextStep("Done", currentPayload);
            OnDeleteChild();
        }

        private void OnDeleteChild()
        {
            Notifications.Instance.DispatchGameEvent(new DeleteChildEvent()
            {
                childId = deleteChild.guid
            });
            Notifications.Instance.Dispatch("Adding Child Closed");
        }
        
        /// <summary>
        /// The Edit flow starts at this view, so going back from it leaves the flow and closes the popup, as the
        /// other views' close buttons do.
        /// </summary>
        private void OnCancelPressed(object obj)
        {
            manager.StateMachine.ActivateNextStep("Cancel", currentPayload);
            PopupUtility.ClosePopup(null);
        }
    }

}
