/*
 * Reset-password screen where the new password is entered. The full password policy validates it,
 * and Next or Try Again sends it through ResetPasswordEnterPassword. Success exits to
 * ResetSuccess, while failure offers Try Again. The button state tracks validity on every edit and
 * on enable.
 */
using System;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepResetPasswordEnterPassword : UI_SignupStep
    {
        private void Awake()
        {
            passwordInputField.Setvalidator(() => Validation.IsPasswordValid(passwordInputField.field.text));
            // Each edit refreshes the field display and the Next button.
            passwordInputField.field.onValueChanged.AddListener(_ => OnPasswordValueChanged());
        }

        private void OnEnable()
        {
            // The refresh is skipped while controller is null, as in the email reset step.
            if (controller != null)
            {
                OnPasswordValueChanged();
            }
        }

        private void OnPasswordValueChanged()
        {
            passwordInputField.UpdateField();
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttons.SetButtonEventIds(FlowState.ToString());
            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledButtonClicked;
            // Try Again resends whatever password is currently typed.
            buttonActions[buttons.tryAgainButton.uiAction] = OnTryAgainClicked;
            buttonActions[buttons.playOfflineButton.uiAction] = OnPlayOfflineClicked;
        }

        public override void SetupInputFields()
        {
            passwordInputField.SetController(inputFieldAnimationController, slideKeyboardAnimator);
        }

        public override void OnShow(object payload)
        {
            base.OnShow(payload);
            // Every show starts with an empty field, so a password from an earlier visit is not
            // resent.
            passwordInputField.field.text = string.Empty;
        }

        public override void ClearInputFields()
        {
            passwordInputField.field.text = string.Empty;
        }

        private void SendForm()
        {
            // Nothing is sent unless the password passes IsPasswordValid.
            if (IsFormValid())
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                var password = passwordInputField.field.text;
                // The callback's bool is the only outcome. True leaves the step, and false keeps
                // the typed password in place for a retry.
                controller.ResetPasswordEnterPassword(password, result =>
                {
                    if (result)
                    {
                        controller.StateController.ExitFlowStep("ResetSuccess");
                    }
                    else
                    {
                        buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
                    }
                });
            }
        }

        private void OnNextDisabledButtonClicked(object obj)
        {
            // Reached only through the disabled Next button, so it just plays the invalid
            // animation.
            passwordInputField.AnimateInvalid(true);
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
            throw new NotImplementedException("go to play offline");
        }

        private bool IsFormValid()
        {
            return passwordInputField.IsValid;
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }

        /// <summary>
        /// Inspector references; buttons holds the shared Next, Try Again and Loading states.
        /// </summary>
        [SerializeField]
        private UI_AnimateableInputField passwordInputField;
        [SerializeField]
        private UI_SignupCommonButtons buttons;
    }
}
