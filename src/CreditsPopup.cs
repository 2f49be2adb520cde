/*
 * Popup whose close button, listened to only while enabled, plays the ButtonClick sound and then
 * closes through the base OnCloseClick.
 */
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreditsPopup : Popup
{
    [SerializeField]
    private Button closeButton;

    private void OnEnable()
    {
        closeButton.onClick.AddListener(CloseClicked);
    }

    private void OnDisable()
    {
        closeButton.onClick.RemoveListener(CloseClicked);
    }

    private void CloseClicked()
    {
        SoundManager.Instance.PlaySound("ButtonClick");
        OnCloseClick();
    }
}
