/*
 * Final reset-password screen. On show it asks the state controller to pop 4 states, and its only
 * button fires the UserCredentialsVerified trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepResetPasswordComplete : UI_SignupStep
    {
        public override void OnShow(object payload)
        {
            base.OnShow(payload);
            controller.StateController.PopStates(4);
        }

        private void OnEnable()
        {
            // Next is enabled on every enable because this screen has no input to validate.
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, true);
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            // Event ids are tagged with this step's FlowState name, as in the other steps.
            buttons.SetButtonEventIds(FlowState.ToString());
            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
        }

        private void OnNextButtonClicked(object obj)
        {
            controller.StateController.SetStateTrigger("UserCredentialsVerified");
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            Debug.LogError($"somethoing went wrong in the reset password complete {errorCode}");
        }

        [SerializeField]
        private UI_SignupCommonButtons buttons;
    }
}
