/*
 * Opens the settings popup on click. The listener is added on enable and removed on disable, so it
 * is never attached twice.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.PopupMediator;

public class SettingsWidget : MonoBehaviour
{

    [SerializeField]
    Button settingsButton;

    void OnEnable()
    {
        settingsButton.onClick.AddListener(OpenSettingsPopup);
    }

    void OnDisable()
    {
        settingsButton.onClick.RemoveListener(OpenSettingsPopup);
    }

    void OpenSettingsPopup()
    {
        PopupMediator.OpenPopup("SettingsPopup");
    }
}
