/*
 * Abstract base for one screen of the signup wizard. Initialize hands the screen the shared
 * controller, flow data and animation controllers and hides it; subclasses then register button
 * handlers, react to being shown and display errors. The virtual hooks are empty by default, so a
 * subclass overrides only the ones it needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public abstract class UI_SignupStep : MonoBehaviour
    {
        public FlowState FlowState;
        public bool hideBackButton;
        protected SignupController controller;
        protected SignupFlowDataModel signupData;
        protected AnimationController animationController;
        protected InOutContentAnimationController inOutContentAnimationController;
        protected InputFieldAnimationController inputFieldAnimationController;

        protected SlideKeyboardAnimator slideKeyboardAnimator;

        public void Initialize(SignupController c, SignupFlowDataModel d,
                               AnimationController ac, InOutContentAnimationController ioc, InputFieldAnimationController ifc)
        {
            gameObject.SetActive(false);
            controller = c;
            signupData = d;
            animationController = ac;
            inOutContentAnimationController = ioc;
            inputFieldAnimationController = ifc;

            // The keyboard slide animator is optional; when it is present, it takes its curve and
            // speed from the input field controller, so ifc must not be null in that case.
            slideKeyboardAnimator = GetComponent<SlideKeyboardAnimator>();
            if(slideKeyboardAnimator)
            {
                slideKeyboardAnimator.Init(inputFieldAnimationController.animationSetup.slideCurve,inputFieldAnimationController.animationSetup.slideSpeed);
            }
        }

        public abstract void SetupButtons(Dictionary<string, Action<object>> buttonActions);

        public virtual void OnShow(object payload)
        {

        }

        public virtual void OnShowComplete()
        {
            
        }

        public virtual void SetupInputFields()
        {

        }

        public virtual void ClearInputFields()
        {

        }

        public abstract void ShowError(ErrorCode errorCode, string errorMessage);


        /// <summary>
        /// For example, errorMessage "Login failed" with an ErrorCode whose value is 3 gives "Login
        /// failed. ERRORCODE: 3".
        /// </summary>
        protected string GenerateErrorString(ErrorCode errorCode, string errorMessage)
        {
            return string.Format("{0}. ERRORCODE: {1}", errorMessage, (int)errorCode);
        }
    }
}
