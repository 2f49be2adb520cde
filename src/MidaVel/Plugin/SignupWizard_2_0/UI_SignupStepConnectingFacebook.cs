/*
 * Screen shown while connecting to Facebook through the signup controller. A true bool payload
 * starts a connection once the show animation completes; success advances the state machine, and
 * failure offers a retry button. Errors are shown in red through the shared button set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepConnectingFacebook : UI_SignupStep
    {
        [SerializeField] UI_SignupCommonButtons buttons;
        bool connect;

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            // The button event IDs are tagged with this step's flow state name before the handlers
            // are mapped.
            buttons.SetButtonEventIds(FlowState.ToString());
            buttonActions[buttons.playOfflineButton.uiAction] = OnPlayOfflineButton;
            buttonActions[buttons.tryAgainButton.uiAction] = OnTryAgainButton;
        }

        void OnTryAgainButton(object obj)
        {
            TryConnect();
        }

        public override void OnShow(object payload)
        {
            // Any payload other than a boolean true, including null, shows the retry state instead
            // of connecting.
            if(payload is bool)
            {
                connect = (bool)payload;
            }
            else
            {
                connect = false;
            }
 
            if(connect)
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading,false);
            }
            else
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain,false);
            }
        }

        public override void OnShowComplete()
        {
            // The flag is cleared after use, so a later OnShowComplete without a new OnShow does
            // not reconnect.
            if(connect)
            {
                TryConnect();
            }
            connect = false;
        }

        void TryConnect()
        {
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading,false);
            controller.ConnectWithFacebook((success) => 
            {
                if(success)
                {
                    // Success fires the UserCredentialsVerified trigger, so the animator-driven
                    // flow moves to its next state.
                    controller.StateController.SetStateTrigger("UserCredentialsVerified");
                }
                else
                {
                    buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain,false);
                }
            });
        }

        //when "OFFLINE" button is pressed
        void OnPlayOfflineButton(object obj)
        {
        }

        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }
    }
}
