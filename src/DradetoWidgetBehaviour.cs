/*
 * Shows Dradeto in a muted or unmuted pose that matches the sound setting, and hides him while the
 * shop is open. A tap becomes either a hint request or the settings popup. Mute state starts from
 * the player's saved sound flag in Awake and follows 'ToggleSound' notifications while the widget
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using MidaVel;
using MidaVel.PopupMediator;



public class DradetoWidgetBehaviour : MonoBehaviour
{

    [SerializeField]
    GameObject dradetoNotMuted;
    [SerializeField]
    GameObject dradetoMuted;
    [SerializeField]
    GameObject dradeto;
    /// <summary>
    /// True when sound is off; PlayHint reads it.
    /// </summary>
    bool muted;

    /// <summary>
    /// When muted or while Dradeto is hidden, tapping opens the settings instead of asking for a
    /// hint.
    /// </summary>
    public void PlayHint()
    {
        if(!muted && dradeto.activeSelf)
        {
            Notifications.Instance.Dispatch("DradetoWidget.DradetoHintRequest");
        }
        else
        {
            PopupUtility.OpenPopup("SettingsPopup", null);
        }
    }
    
    void OnEnable()
    {
        Notifications.Instance.Register("ToggleSound", SoundToggled);
        Notifications.Instance.Register("Shop Opened", OnShopOpened);
        Notifications.Instance.Register("Shop Closed", OnShopClosed);
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("ToggleSound", SoundToggled);
        Notifications.Instance.Unregister("Shop Opened", OnShopOpened);
        Notifications.Instance.Unregister("Shop Closed", OnShopClosed);

    }

    void OnShopOpened(object payload)
    {
        dradeto.SetActive(false);
    }

    void OnShopClosed(object payload)
    {
        dradeto.SetActive(true);
    }

    void Awake()
    {
        SoundToggled(AccountService.Player.sound);
    }

    void SoundToggled(object payload)
    {
        // The payload must be a boxed bool; a null or any other type throws on this cast.
        bool sound = (bool)payload;
        muted = !sound;
        SetGraphics(sound);
    }

    void SetGraphics(bool isOn)
    {
        dradetoMuted.SetActive(!isOn);
        dradetoNotMuted.SetActive(isOn);
    }
}
