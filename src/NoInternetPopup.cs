/*
 * Popup whose only wired action is its close button, registered each time it is enabled.
 */
using MidaVel.PopupMediator;
using UnityEngine;

public class NoInternetPopup : Popup
{
    [SerializeField]
    private PopupButton closeButton;

    void OnEnable()
    {
        availableActions[closeButton.uiAction] = (o) => OnCloseClick();
    }

}
