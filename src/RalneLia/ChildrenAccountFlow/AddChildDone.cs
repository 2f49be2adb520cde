/*
 * Confirmation view shown after a child is added. OK closes the popup, and add again fires the Add
 * trigger to return to the form.
 */
using MidaVel.Plugin.SignupWizard_2_0;
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using static MidaVel.Plugin.Backend.Notifications;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChildDone : AddChildFlowState
    {
        [SerializeField]
        private PopupButton okButton;

        [SerializeField]
        private PopupButton addAgainButton;

        public override void AssignButtonActions(Dictionary<string, Action<object>> actions)
        {
            base.AssignButtonActions(actions);
            actions[okButton.uiAction] = OnOkPressed;
            actions[addAgainButton.uiAction] = OnAddAgainPressed;
        }

        /// <summary>
        /// The payload must be the bool AddChild sends with the Done trigger; the cast throws on
        /// null or any other type. Add again is hidden when the player already had five or more
        /// children before this add.
        /// </summary>
        public override void WillActivate(object payload)
        {
            base.WillActivate(payload);
            bool lessThanFiveChildren = (bool)payload;
            addAgainButton.gameObject.SetActive(lessThanFiveChildren);
        }

        private void OnOkPressed(object obj)
        {
            PopupUtility.ClosePopup(null);
        }

        private void OnAddAgainPressed(object obj)
        {
            manager.StateMachine.ActivateNextStep(AddChildFlowTriggers.Add, null);
        }
    }
}
