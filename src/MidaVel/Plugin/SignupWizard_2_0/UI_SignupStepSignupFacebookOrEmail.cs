/*
 * Signup choice screen with two buttons that leave the step through the state controller. The
 * email button exits to EnterCredentials, and the other exits to ConnectWithFacebook with true as
 * its payload.
 */
using System;
using System.Collections.Generic;
using MidaVel.UIActions;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepSignupFacebookOrEmail : UI_SignupStep
    {
        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            // Keys come from each button's uiAction, so the button's configured action decides
            // which handler runs.
            buttonActions[facebookButton.uiAction] = OnFacebookButtonClicked;
            buttonActions[emailButton.uiAction] = OnEmailButtonClicked;
        }

        private void OnEmailButtonClicked(object obj)
        {
            controller.StateController.ExitFlowStep("EnterCredentials");
        }

        private void OnFacebookButtonClicked(object obj)
        {
            controller.StateController.ExitFlowStep("ConnectWithFacebook", true);
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            // no error explicitly shown on this screen
        }

        [SerializeField]
        private PopupButton facebookButton;
        [SerializeField]
        private PopupButton emailButton;
    }
}
