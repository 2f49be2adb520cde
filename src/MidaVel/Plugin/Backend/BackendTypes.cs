/*
 * Shared backend types: result codes for sending events, plus notification callback delegates,
 * with or without the notification name.
 */
namespace MidaVel.Plugin.Backend
{
	public enum EventsSendErrorID
	{
		OK = 0,
		NoNetwork,
		NotLoggedIn,
		SendInProgress,
		ServerError,
		ServerInvalidToken,
		ServerDevicesMutualConflict,
		HttpError,
		MalformedJson
	}

	public delegate void NamedNotificationCallback(string notification, object payload);

	public delegate void NotificationCallback(object payload);
}
