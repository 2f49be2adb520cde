/// <summary>
/// Cheat in the Common category that opens the push-notification permission popup with a null
/// payload.
/// </summary>
public class OpenPopupCheat : Cheat
{
    public override string Category => "Common";

    public override string DisplayName => "Open Notification Popup";

    public override void Execute()
    {
        PopupUtility.OpenPopup("AllowPushNotificationsPopup", null);
    }
}
