using System.Collections.Generic;
using OblaTia;

namespace SolleTo
{
    /// <summary>
    /// The AdMob app and ad unit ids per platform. The real ids belong to the publisher's AdMob
    /// account; these are placeholders to fill in.
    /// </summary>
    public static class IdStrings
    {
        public const string appId_android = "ca-app-pub-YOUR_PUBLISHER_ID~YOUR_ANDROID_APP_ID";
        public const string appId_ios = "ca-app-pub-YOUR_PUBLISHER_ID~YOUR_IOS_APP_ID";

        public static readonly Dictionary<AdFormat, string> adUnits_adnroid = new Dictionary<AdFormat, string>
        {
            { AdFormat.RewardedVideo, "ca-app-pub-YOUR_PUBLISHER_ID/YOUR_ANDROID_REWARDED_AD_UNIT_ID" },
            { AdFormat.Interstitial, "ca-app-pub-YOUR_PUBLISHER_ID/YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID" },
        };

        public static readonly Dictionary<AdFormat, string> adUnits_ios = new Dictionary<AdFormat, string>
        {
            { AdFormat.RewardedVideo, "ca-app-pub-YOUR_PUBLISHER_ID/YOUR_IOS_REWARDED_AD_UNIT_ID" },
            { AdFormat.Interstitial, "ca-app-pub-YOUR_PUBLISHER_ID/YOUR_IOS_INTERSTITIAL_AD_UNIT_ID" },
        };
    }
}
