/*
 * Opening screen of the signup wizard. Its two buttons leave the step through the state controller
 * with CreateUser or LoginUser, and this screen shows no errors.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepIntro : UI_SignupStep
    {
        private void Awake()
        {
            bodyTextString = bodyText.text;
        }

        /// <summary>
        /// Keys are the buttons' uiAction ids, so pressing a button runs the handler mapped to it
        /// here.
        /// </summary>
        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttonActions[signupButton.uiAction] = OnSignupClicked;
            buttonActions[loginButton.uiAction] = OnLoginClicked;
        }

        public override void OnShow(object payload)
        {
            base.OnShow(payload);
        }

        private void OnMoreInfoClicked(object obj)
        {
            Application.OpenURL(signupData.Links.signupMoreInfo());
        }

        private void OnSignupClicked(object obj)
        {
            // Exits without a payload, unlike the credential step's mode switch, which carries the
            // typed email.
            controller.StateController.ExitFlowStep("CreateUser");
        }

        private void OnLoginClicked(object obj)
        {
            controller.StateController.ExitFlowStep("LoginUser");
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            // no errors explicitly shown to the user on this screen
        }

        [SerializeField]
        private PopupButton signupButton; // the button that starts signups
        /// <summary>
        /// Inspector references for the two navigation buttons and the body text.
        /// </summary>
        [SerializeField]
        private PopupButton loginButton; // redirect to the login page
        [SerializeField]
        private TMPro.TextMeshProUGUI bodyText;

        private string bodyTextString;
    }
}
