namespace RalneLia.GameEvents
{
    /// <summary>
    /// Names of the notifications sent about game events.
    /// </summary>
    public static class GameEventNotificationIDs
    {
    }
}
