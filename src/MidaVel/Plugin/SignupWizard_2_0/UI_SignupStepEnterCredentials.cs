/*
 * Two-stage credentials screen used both for creating an account and for logging in, with the mode
 * chosen by FlowState. The user first submits an email, and the controller's answer either reveals
 * the password field or shows an error. Submitting the password then fires UserCredentialsVerified
 * on success. The private state field tracks the active stage, and IsFormValid, Next and the
 * disabled-Next feedback all read it. Every edit runs OnFormChanged, which sets the Input button
 * state from the current stage's validity, and each request switches the buttons to Loading until
 * a result handler picks the next state.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepEnterCredentials : UI_SignupStep
    {
        /// <summary>
        /// True in the create-account flow and false in login. The validator choice, the button
        /// wiring and the choice of result handler all branch on it.
        /// </summary>
        public bool IsCreatingUser => FlowState == FlowState.CreateUserEnterCredentials;

        private States state;

        private void Awake()
        {
            emailInputField.Setvalidator(() => Validation.IsValidEmail(emailInputField.field.text));
            // The mode is read once here in Awake, so the password rule stays fixed for this
            // component: the full password policy when creating, merely non-empty when logging in.
            if (IsCreatingUser)
            {
                passwordInputField.Setvalidator(() => Validation.IsPasswordValid(passwordInputField.field.text));
            }
            else
            {
                passwordInputField.Setvalidator(() => !string.IsNullOrEmpty(passwordInputField.field.text));
            }

            // Selecting the email field again collapses the password stage, so a changed email has
            // to be submitted again before a password can be entered.
            emailInputField.field.onSelect.AddListener(_ => OnEmailFieldSelected());
            emailInputField.field.onValueChanged.AddListener(_ => OnFormChanged());
            passwordInputField.field.onValueChanged.AddListener(_ => OnFormChanged());
        }

        public override void ClearInputFields()
        {
            emailInputField.field.text = string.Empty;
            passwordInputField.field.text = string.Empty;
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttons.SetButtonEventIds(FlowState.ToString());

            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledClicked;
            // Try Again reuses the Next handler, which resends whichever stage is current.
            buttonActions[buttons.tryAgainButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.playOfflineButton.uiAction] = OnPlayOfflineClicked;

            // Create mode offers a switch to login, and login mode offers forgot password and a
            // switch to create.
            if (IsCreatingUser)
            {
                buttonActions[buttons.loginButton.uiAction] = OnLoginClicked;
            }
            else
            {
                buttonActions[forgotPasswordButton.uiAction] = OnForgotPasswordButtonClicked;
                buttonActions[buttons.createButton.uiAction] = OnCreateUserClicked;
            }
        }

        public override void SetupInputFields()
        {
            emailInputField.SetController(inputFieldAnimationController, slideKeyboardAnimator);
            passwordInputField.SetController(inputFieldAnimationController, slideKeyboardAnimator);
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }

        public override void OnShow(object payload)
        {
            // Only a string payload is used, to prefill the email field; any other payload leaves
            // the field as it is.
            if (payload is string)
            {
                emailInputField.field.text = (string)payload;
            }

            // In login mode the forgot-password button stays hidden until
            // EnterPasswordLoginUserResult reports a wrong password.
            if (!IsCreatingUser)
            {
                forgotPasswordButton.gameObject.SetActive(false);
            }

            // Every show restarts at the email stage with an empty, hidden password field, then
            // recomputes the button state for that stage.
            state = States.EnterEmail;
            passwordAnimator.gameObject.SetActive(false);
            passwordInputField.field.text = string.Empty;
            OnFormChanged();
        }

        private void OnEmailFieldSelected()
        {
            HidePasswordField();
        }

        private void OnFormChanged()
        {
            emailInputField.UpdateField();
            passwordInputField.UpdateField();

            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());
        }

        #region Button actions

        private void OnNextDisabledClicked(object obj)
        {
            // Feedback goes only to the field of the current stage, and only while that field is
            // active in the hierarchy.
            if (state == States.EnterEmail && emailInputField.gameObject.activeInHierarchy)
            {
                emailInputField.AnimateInvalid(true, LocalizationManager.GetTranslation("NotAnEmail"));
            }

            if (state == States.EnterPassword && passwordInputField.gameObject.activeInHierarchy)
            {
                passwordInputField.AnimateInvalid(true);
            }
        }

        /// <summary>
        /// Checks the validity of the current stage only, so in the password stage the email is not
        /// rechecked.
        /// </summary>
        private bool IsFormValid()
        {
            if (state == States.EnterEmail)
            {
                return emailInputField.IsValid;
            }

            return passwordInputField.IsValid;
        }

        private void OnNextButtonClicked(object obj)
        {
            if (state == States.EnterEmail)
            {
                SendEmailForm();
            }
            else
            {
                SendPasswordForm();
            }
        }

        #endregion

        private void ShowPasswordField()
        {
            // The stage switches before the button state is computed, so Next now reflects the
            // password field's validity rather than the email's.
            state = States.EnterPassword;
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());

            passwordAnimator.gameObject.SetActive(true);

            inOutContentAnimationController.AnimateStepIn(passwordAnimator, () => { });
        }

        private void HidePasswordField()
        {
            // Nothing happens if the password stage is not showing. The stage returns to
            // EnterEmail only when the slide-out completes, so until then Next still acts on the
            // password.
            if (passwordAnimator.gameObject.activeInHierarchy)
            {
                inOutContentAnimationController.AnimateStepOut(passwordAnimator, () =>
                {
                    passwordAnimator.gameObject.SetActive(false);
                    passwordInputField.field.text = string.Empty;
                    state = States.EnterEmail;

                    buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, IsFormValid());
                });
            }
        }

        private void SendEmailForm()
        {
            if (IsFormValid())
            {
                // The buttons stay in Loading, with false, until the result handler sets the next
                // state.
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                string email = emailInputField.field.text;

                // The handler must match the mode: NewEmail is the good outcome when creating, and
                // EmailExists is the good outcome when logging in.
                DoesUserExistResult callback = IsCreatingUser ? EnterEmailCreateUserResult : new DoesUserExistResult(EnterEmailLoginUserResult);
                if (IsCreatingUser)
                {
                    controller.CreateUserEmail(email, callback);
                }
                else
                {
                    controller.LoginUserEmail(email, callback);
                }
            }
        }

        private void SendPasswordForm()
        {
            if (IsFormValid())
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                string password = passwordInputField.field.text;
                if (IsCreatingUser)
                {
                    controller.CreateNewUserPassword(password, EnterPasswordCreateUserResult);
                }
                else
                {
                    controller.LoginWithPassword(password, EnterPasswordLoginUserResult);
                }
            }
        }

        private void OnForgotPasswordButtonClicked(object obj)
        {
            controller.StateController.ExitFlowStep("ResetPassword", emailInputField.field.text);
        }

        private void OnLoginClicked(object obj)
        {
            controller.StateController.ExitFlowStep("SwitchEnterCredentialsMode", emailInputField.field.text);
        }

        private void OnCreateUserClicked(object obj)
        {
            controller.StateController.ExitFlowStep("SwitchEnterCredentialsMode", emailInputField.field.text);
        }

        private void OnPlayOfflineClicked(object obj)
        {
            throw new NotImplementedException("should play offline");
        }

        private void EnterEmailCreateUserResult(SigninOrCreateResults result)
        {
            // In create mode a new address moves on to the password. A taken one marks the email
            // and switches the buttons to Login, so the user can change mode.
            if (result == SigninOrCreateResults.NewEmail)
            {
                ShowPasswordField();
            }
            else if (result == SigninOrCreateResults.EmailExists)
            {
                emailInputField.AnimateInvalid(true, LocalizationManager.GetTranslation("EmailAlreadyTaken"));
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Login, false);
            }
            else if (result == SigninOrCreateResults.Error)
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
            }
        }

        private void EnterEmailLoginUserResult(SigninOrCreateResults result)
        {
            // Mirrors the create handler: a known address proceeds, and an unknown one offers
            // Create.
            if (result == SigninOrCreateResults.EmailExists)
            {
                ShowPasswordField();
            }
            else if (result == SigninOrCreateResults.NewEmail)
            {
                emailInputField.AnimateInvalid(true, LocalizationManager.GetTranslation("EmailNotExists"));
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Create, false);
            }
            else if (result == SigninOrCreateResults.Error)
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
            }
        }

        private void EnterPasswordCreateUserResult(CreateUserResults result)
        {
            if (result == CreateUserResults.OK)
            {
                controller.StateController.SetStateTrigger("UserCredentialsVerified");
            }
            else if (result != CreateUserResults.OK)
            {
                // Every non-OK result is handled alike and only offers Try Again, which resends
                // the same password.
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
            }
        }

        private void EnterPasswordLoginUserResult(TokenResult result)
        {
            if (result == TokenResult.TokenOk)
            {
                controller.StateController.SetStateTrigger("UserCredentialsVerified");
            }

            // TokenOk has already fired the trigger above, so these checks only matter for
            // failures.
            if (result == TokenResult.TokenNotOkay)
            {
                // A wrong password marks the field and reveals forgot password. It then returns to
                // Input with false, so Next stays disabled until the password text is edited and
                // OnFormChanged recomputes it.
                passwordInputField.AnimateInvalid(true);
                forgotPasswordButton.gameObject.SetActive(true);

                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, false);
            }
            else if (result == TokenResult.NetworkError)
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
            }
        }

        /// <summary>
        /// Inspector references. passwordAnimator is the container that slides the password stage
        /// in and out.
        /// </summary>
        [SerializeField]
        private UI_SignupCommonButtons buttons;
        [SerializeField]
        private UI_AnimateableInputField emailInputField;
        [SerializeField]
        private UI_AnimateableInputField passwordInputField;
        [SerializeField]
        private PopupButton forgotPasswordButton;
        [SerializeField]
        private InOutContentSetup passwordAnimator;

        /// <summary>
        /// The two stages of the form; state holds the current one.
        /// </summary>
        private enum States
        {
            EnterEmail,
            EnterPassword
        }
    }
}
