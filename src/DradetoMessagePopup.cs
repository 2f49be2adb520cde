using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;

/// <summary>
/// The game's own message popup (prefab "DradetoMessagePopup"): a MessagePopup that the callers
/// open with an optional title and a callback that runs once it has closed.
/// </summary>
public class DradetoMessagePopup : MessagePopup
{
    public static void ShowMessagePopup(string message, string title = null, System.Action callback = null)
    {
        SoundManager.Instance.PlaySound("Alert");
        Notifications.Instance.Dispatch(
            Notifications.OpenPopup,
            new OpenPopupParameters
            {
                PopupName = nameof(DradetoMessagePopup),
                ViewObject = new MessagePopupVO
                {
                    Title = title,
                    Message = message,
                    Callback = callback
                }
            });
    }
}
