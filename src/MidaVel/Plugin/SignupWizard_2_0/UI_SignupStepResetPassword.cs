/*
 * First reset-password screen. The user confirms an email and the controller requests a reset for
 * it. A confirmed request exits to VerifyResetCode, while a refusal switches the buttons to Try
 * Again. The button state follows email validity on every edit and each time the step is enabled.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepResetPassword : UI_SignupStep
    {
        private void Awake()
        {
            // The validator and listener are attached once in Awake, so each text change
            // re-evaluates the Next button.
            emailInputField.Setvalidator(() => Validation.IsValidEmail(emailInputField.field.text));
            emailInputField.field.onValueChanged.AddListener(_ => OnEmailValueChanged());
        }

        private void OnEnable()
        {
            // The refresh is skipped while controller is null, so an enable that happens before it
            // is set does not touch the buttons.
            if (controller != null)
            {
                OnEmailValueChanged();
            }
        }

        private void OnEmailValueChanged()
        {
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttons.SetButtonEventIds(FlowState.ToString());

            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledClicked;
            // Try Again and Next both call SendForm, so a retry resends the current email text.
            buttonActions[buttons.tryAgainButton.uiAction] = OnTryAgainClicked;
            buttonActions[buttons.playOfflineButton.uiAction] = OnPlayOfflineClicked;
        }

        public override void SetupInputFields()
        {
            emailInputField.SetController(inputFieldAnimationController, slideKeyboardAnimator);
        }

        public override void ClearInputFields()
        {
            emailInputField.field.text = String.Empty;
        }

        private void SendForm()
        {
            // An invalid email sends nothing. Clicks on the disabled Next button go to
            // OnNextDisabledClicked instead.
            if (IsFormValid())
            {
                // The buttons stay in Loading until the callback either exits the step or offers
                // Try Again.
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                var email = emailInputField.field.text;
                controller.RequestResetPassword(email, confirm =>
                {
                    if (confirm)
                    {
                        controller.StateController.ExitFlowStep("VerifyResetCode");
                    }
                    else
                    {
                        buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
                    }
                });
            }
        }

        private bool IsFormValid()
        {
            return emailInputField.IsValid;
        }

        private void OnNextDisabledClicked(object obj)
        {
            emailInputField.AnimateInvalid(true);
        }

        private void OnNextButtonClicked(object obj)
        {
            SendForm();
        }

        private void OnTryAgainClicked(object obj)
        {
            SendForm();
        }

        public override void OnShow(object payload)
        {
            // Only a string payload prefills the email; any other payload keeps the field's
            // current text.
            if (payload is string payloadString)
            {
                emailInputField.field.text = payloadString;
            }
        }

        private void OnPlayOfflineClicked(object obj)
        {
            throw new NotImplementedException("should play offline");
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }

        [SerializeField]
        private UI_SignupCommonButtons buttons;
        [SerializeField]
        private UI_AnimateableInputField emailInputField;
    }
}
