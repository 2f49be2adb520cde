/*
 * Drives the reset-password step where the user types the emailed recovery code. Awake ties the
 * field to its recovery-code validator, and every edit refreshes the field and sets the shared
 * buttons to Input, enabled only while the code is valid. Next and try again both send the current
 * text through the controller. The result then either leaves the step for new-password entry or
 * puts the buttons back into an input or retry state.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    /// <summary>
    /// Checks the emailed recovery code before a new password may be chosen.
    /// </summary>
    public class UI_SignupStepResetPasswordVerifyCode : UI_SignupStep
    {
        private void Awake()
        {
            codeInputField.Setvalidator(() => Validation.IsValidRecoveryCode(codeInputField.field.text));
            codeInputField.field.onValueChanged.AddListener(_ => OnCodeValueChanged());
        }

        private void OnEnable()
        {
            // Runs each time the step is shown again so the next button matches whatever code is
            // already in the field, skipped until a controller has been assigned.
            if (controller != null)
            {
                OnCodeValueChanged();
            }
        }

        public override void ClearInputFields()
        {
            codeInputField.field.text = String.Empty;
        }

        private void OnCodeValueChanged()
        {
            // The field is refreshed before IsFormValid is read for the button state, so the field
            // and the button reflect the same text.
            codeInputField.UpdateField();
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttons.SetButtonEventIds(FlowState.ToString());

            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledClicked;
            // Try again reruns the full send, so it reads the field text at click time, which is
            // unchanged after a network error.
            buttonActions[buttons.tryAgainButton.uiAction] = OnTryAgainClicked;
            buttonActions[buttons.playOfflineButton.uiAction] = OnPlayOfflineClicked;
        }

        public override void SetupInputFields()
        {
            codeInputField.SetController(inputFieldAnimationController, slideKeyboardAnimator);
        }

        private void SendForm()
        {
            if (IsFormValid())
            {
                // The buttons stay in Loading until the callback chooses the next state.
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                var code = codeInputField.field.text;
                // A wrong code marks the field and disables next until the code changes; a network
                // error offers try again with the same code.
                controller.VeryfyRecoverPasswordCode(code, result =>
                {
                    // Any result other than these three matches no branch, so the buttons stay in
                    // Loading.
                    if (result == TokenResult.TokenOk)
                    {
                        controller.StateController.ExitFlowStep("EnterNewPassword");
                    }
                    else if (result == TokenResult.TokenNotOkay)
                    {
                        codeInputField.AnimateInvalid(true);
                        buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, false);
                    }
                    else if (result == TokenResult.NetworkError)
                    {
                        buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
                    }
                });
            }
        }

        /// <summary>
        /// Validity comes only from the recovery-code validator set in Awake, so the step has no
        /// other gate before sending.
        /// </summary>
        private bool IsFormValid()
        {
            return codeInputField.IsValid;
        }

        private void OnNextDisabledClicked(object obj)
        {
            // Unlike the credentials step, no message is passed, so only the invalid animation
            // plays.
            codeInputField.AnimateInvalid(true);
        }

        private void OnNextButtonClicked(object obj)
        {
            SendForm();
        }

        private void OnTryAgainClicked(object obj)
        {
            SendForm();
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
        private UI_AnimateableInputField codeInputField;
    }
}
