/*
 * Done screen after a delete. On enable it puts the popup's child name into the label, and OK
 * closes the popup.
 */
using MidaVel.Plugin.Backend;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static MidaVel.Plugin.Backend.Notifications;

namespace RalneLia.ChildrenAccountFlow
{
    public class DeleteChildDone : AddChildFlowState
    {
        [SerializeField]
        private PopupButton okButton;

        [SerializeField]
        private TextMeshProUGUI textName;

        private Child editChild = new Child();

        private Player player = new Player();

        public void OnEnable()
        {
            var deleteChildFlow = GetComponentInParent<AddChildFlowPopup>();

            player = AccountService.Player;

            if (null != deleteChildFlow.editThisChild)
            {
                editChild = deleteChildFlow.editThisChild;
                // The label's current text is used as the format string, with {0} replaced by the
                // name, and the result overwrites the label. Once filled, later enables find no
                // placeholder left and leave the text unchanged.
                textName.text = String.Format(textName.text, editChild.profileData.name);
            }
        }

        public override void AssignButtonActions(Dictionary<string, Action<object>> actions)
        {
            base.AssignButtonActions(actions);
            actions[okButton.uiAction] = OnBeginPressed;
        }

        private void OnBeginPressed(object obj)
        {
            PopupUtility.ClosePopup(null);
        }
    }
}
