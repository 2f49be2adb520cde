/*
 * Gives static access to the signed-in player's identity and to persisted on/off settings. Each
 * setting reads and writes a boolean in PVStorage under its own key, and reads fall back to a
 * default when nothing is stored.
 */
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;

public static class PlayerUtility
{
    // Getters ---------------------------------
    // Player Settings
    private const string SETTINGS_SOUND = "Player.Settings.Sound";
    /// <summary>
    /// These key strings identify the stored values; renaming one leaves old values unreachable,
    /// and the getter returns its default instead.
    /// </summary>
    private const string SETTINGS_MUSIC = "Player.Settings.Music";
    private const string SETTINGS_PUSH_NOTIFICATIONS = "Player.Settings.PushNotifications";
    private const string SETTINGS_INTRO_VIDEO = "Player.Settings.IntroVideo";

    public static string PlayerID => IdentityBackend.Instance.UserToken.Id;
    public static bool IsLoggedIn => IdentityBackend.Instance.HasPVUser;

    #region Classes
    public class Settings
    {
        public static bool Sound
        {
            get { return PVStorage.GetBool(SETTINGS_SOUND, true); }
            set { PVStorage.SetBool(SETTINGS_SOUND, value); }
        }

        public static bool Music
        {
            get { return PVStorage.GetBool(SETTINGS_MUSIC, true); }
            set { PVStorage.SetBool(SETTINGS_MUSIC, value); }
        }

        /// <summary>
        /// FirstVideo defaults to false while the other settings default to true.
        /// </summary>
        public static bool FirstVideo
        {
            get { return PVStorage.GetBool(SETTINGS_INTRO_VIDEO, false); }
            set { PVStorage.SetBool(SETTINGS_INTRO_VIDEO, value); }
        }

        public static bool PushNotifications
        {
            get { return PVStorage.GetBool(SETTINGS_PUSH_NOTIFICATIONS, true); }
            set { PVStorage.SetBool(SETTINGS_PUSH_NOTIFICATIONS, value); }
        }
    }
    #endregion
}
