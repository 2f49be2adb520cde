/*
 * Holds the plugin's configuration: per-instance app and backend values set through
 * CreateInstance, and static values that are either fixed or persisted through PVStorage so they
 * survive restarts. Instance stays null until CreateInstance runs, so members that read it, such
 * as VoucherDataURL, need that call first. getTime supplies the Unix-seconds clock that cache and
 * token checks compare against.
 */
using System;

namespace MidaVel.Plugin.Backend
{
    public class PVSettings
    {
        public static PVSettings Instance { get; private set; }


        private PVSettings(int applicationID, int partnerId, string gameBackendBaseURL, int[] legalPackageIDs)
        {
            ApplicationID = applicationID;
            GameBackendBaseURL = gameBackendBaseURL;
            PartnerID = partnerId;
            LegalPackageIDs = legalPackageIDs;
        }

        public static void CreateInstance(int applicationID, int partnerId, string gameBackendBaseURL, int[] legalPackages)
        {
            // Each call replaces Instance, and through the constructor also the static
            // LegalPackageIDs.
            Instance = new PVSettings(applicationID, partnerId, gameBackendBaseURL, legalPackages);
        }

        public static int CacheUpdateInterval
        {
            // Seconds a cached resource stays fresh; 3600 when nothing is stored or the stored
            // text does not parse as an int.
            get { return PVStorage.GetInt("PVPlugin.settings.pvCacheUpdateInterval", 3600); }
            set { PVStorage.SetInt("PVPlugin.settings.pvCacheUpdateInterval", value); }
        }

        public int ApplicationID { get; private set; }

        public string GameBackendBaseURL { get; private set; }

        public int PartnerID { get; private set; }

        public static string PluginID { get { return "2"; } }

        public static string AuthWebBaseURL { get { return "https://auth.reward-portal.example"; } }

        public static string VoucherDataURL
        {
            get
            {
                return string.Format(
                    "https://shops.reward-portal.example/vouchers/unclassified/?status=active&sort=random&shop=1&partner={0}",
                    Instance.PartnerID);
            }
        }

        public static string PromocodesURL
        {
            get { return "https://rewards.reward-portal.example/codes/check"; }
        }
          
        public static int[] LegalPackageIDs { get; private set; }

        public static bool IsLoggedInWithFB
        {
            // Stored as "True"/"False" text; a missing or unparsable value reads as false.
            get { return PVStorage.GetBool("PVPlugin.IsLoggedInWithFB", false); }
            set { PVStorage.SetBool("PVPlugin.IsLoggedInWithFB", value); }
        }

        private static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int getTime()
        {
            // Whole seconds since the Unix epoch, truncated toward zero by the int cast.
            return (int)(DateTime.UtcNow - EpochStart).TotalSeconds;
        }

        public static class NotificationIds
        {
            public const string OnAuthChanged = "OnAuthChanged";
        }

        public static readonly int NetworkTimeout = 3;
    }
}
