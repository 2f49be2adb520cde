/*
 * Closes through the base Popup's OnCloseClick after playing ButtonClick; the close listener
 * exists only between OnEnable and OnDisable.
 */
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesPopup : Popup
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
