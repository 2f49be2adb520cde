/*
 * Signup step that shows the active email and asks whether to import Dalmenia details. Agree
 * fetches the profile and Disagree skips it, both through the shared DalmeniaSignUpController,
 * which in either case sets DalmeniaDetailsRequested to move the wizard on.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class DalmeniaConnectSignUpStep : UI_SignupStep
{
    private static DalmeniaSignUpController _controller;
    
    /// <summary>
    /// Found lazily with FindObjectOfType and cached in a static, so every instance of this step
    /// uses the same controller. The search runs again whenever the cached value is null or
    /// destroyed.
    /// </summary>
    public static DalmeniaSignUpController dalmeniaController
    {
        get
        {
            if (_controller == null)
            {
                _controller = GameObject.FindObjectOfType<DalmeniaSignUpController>();
            }

            return _controller;
        }
    }
    
    public PopupButton AgreeButton;
    public PopupButton DisagreeButton;
    
    public TextMeshProUGUI emailLabel;

    public override void OnShow(object payload)
    {
        emailLabel.text = controller.userModel.GetActiveEmail();
    }

    public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
    {
        buttonActions[AgreeButton.uiAction] = _ =>
        {
            dalmeniaController.RetrieveDalmeniaUser(controller);
        };
        
        buttonActions[DisagreeButton.uiAction] = _ =>
        {
            dalmeniaController.SkipDalmeniaUser(controller);
        };
        
    }

    public override void ShowError(ErrorCode errorCode, string errorMessage)
    {
    }
}
