using MidaVel.Interface;
using MidaVel.PopupMediator;
using UnityEngine;

namespace RalneLia.PreLoginFlow
{
    /// <summary>
    /// Offered to a first-time player who is not logged in: log in (or sign up) through the sign-up
    /// wizard, or play without. It closes once the wizard ends with a login or a new user, or when
    /// the player chooses to play, and reports which after it has closed.
    /// </summary>
    public class PreLoginFlowPopup : Popup<PreLoginFlowVO>
    {
        [SerializeField] private PopupButton loginButton;
        [SerializeField] private PopupButton playButton;

        private bool loggedIn;

        public override void Awake()
        {
            base.Awake();
            availableActions[loginButton.uiAction] = o => SignupPopupUtility.Create(null, null, OnSignupClosed).Open();
            availableActions[playButton.uiAction] = o => Close(false);
        }

        private void OnSignupClosed(AuthenticationMethod authenticationMethod)
        {
            if (authenticationMethod == AuthenticationMethod.NewUser || authenticationMethod == AuthenticationMethod.ExistingUser)
            {
                Close(true);
            }
        }

        private void Close(bool loggedIn)
        {
            this.loggedIn = loggedIn;
            OnCloseClick();
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            if (ViewObject.OnClosed != null)
            {
                ViewObject.OnClosed(loggedIn);
            }
        }
    }
}
