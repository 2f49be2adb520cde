/*
 * Defines the shared types for the Audience Network ad bridge: banner position and size enums, a
 * settings bridge interface, and callback delegates. Each ad kind (ad view, interstitial, native,
 * rewarded video) has a public callback with no arguments and an error callback that takes a
 * message string. The internal External variants take the same arguments plus an int uniqueId
 * first, which ties each event to one ad instance.
 */
namespace AudienceNetwork
{
    public enum AdPosition
    {
        CUSTOM = 0,
        TOP = 1,
        BOTTOM = 2,
    }

    public enum AdSize
    {
        BANNER_HEIGHT_50 = 0,
        BANNER_HEIGHT_90 = 1,
        RECTANGLE_HEIGHT_250 = 2,
    }

    // Interface between the ad library and ad_settings_bridge.
    internal interface IAdSettingsBridge
    {
        /// <summary>
        /// Both members return void, so a caller gets no sign of whether a device ID or URL prefix
        /// was accepted.
        /// </summary>
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
    }


    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);
    public delegate void FBNativeAdBridgeCallback();
    public delegate void FBNativeAdBridgeErrorCallback(string error);
    public delegate void FBRewardedVideoAdBridgeCallback();
    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);
    public delegate void FBNativeAdHandlerValidationCallback(bool success);

    /// <summary>
    /// Error variants keep uniqueId first and the message second, matching the order of the public
    /// error callback plus the id.
    /// </summary>
    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);
    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
    internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
    internal delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);
}
