/// <summary>
/// Permission state for push notifications
/// </summary>
public enum OSNotificationPermission
{
    /// <summary>
    /// NotDetermined is 0, so an unset field reads as not determined.
    /// </summary>
    NotDetermined,
    Denied,
    Authorized
}
