/*
 * Popup with close and login buttons. Login closes this popup, then opens the signup popup, and
 * when that popup reports closing a "SignUp Closed" notification is dispatched.
 */
using MidaVel.Interface;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;

public class LoginMessagePopup : Popup
{
    [SerializeField]
    private PopupButton closeButton;
    [SerializeField]
    private PopupButton loginButton;

    void OnEnable()
    {
        availableActions[closeButton.uiAction] = (o) => OnCloseClick();
        availableActions[loginButton.uiAction] = (o) => OnLoginClicked();
    }
    void OnLoginClicked()
    {
        PopupUtility.ClosePopup();
        SignupPopupUtility.Create(null, null, onSignupPopupClosed).Open();
    }


    /// <summary>
    /// The authentication method passed in is not used; only the close itself is announced.
    /// </summary>
    void onSignupPopupClosed(AuthenticationMethod authenticationMethod)
    {
        Notifications.Instance.Dispatch("SignUp Closed", null);
    }

}
