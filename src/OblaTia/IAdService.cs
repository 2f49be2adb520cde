using System;

namespace OblaTia {
    /// <summary>
    /// The location where an ad is displayed
    /// </summary>
    public enum AdLocation {
        /// <summary>
        /// NONE is 0 and so the value of an unset AdLocation.
        /// </summary>
        NONE,
        GameEndedScreen
    }

    /// <summary>
    /// Types of ad formats this service offers.
    /// </summary>
    public enum AdFormat
    {
        /// <summary>
        /// RewardedVideo is 0, so an unset AdFormat reads as RewardedVideo, not None; set None
        /// explicitly where no format is meant. A format goes through RequestAd, then OnAdAvailable
        /// or OnAdNotAvailable, then HasAd and PlayAd. Callbacks receive the format, so one
        /// listener can serve every format.
        /// </summary>
        RewardedVideo,
        Interstitial,
        NativeAd,
        Banner,
        MelririxVideoAd,
        /// <summary>
        /// None sits last, so adding a format above it shifts None's number. This matters wherever
        /// the value is stored or sent as an int.
        /// </summary>
        None
    }

    /// <summary>
    /// Callback that can be registered with the service to know when a request is completed
    /// </summary>
    public interface IRequestCallback {
        /// <summary>
        /// To be called when an ad was successfully loaded into the service.
        /// </summary>
        /// <param name="format">Ad format</param>
        void OnAdAvailable(AdFormat format);
        /// <summary>
        /// To be called when the backend was unable to load the requested ad.
        /// </summary>
        /// <param name="format">Ad format</param>
        void OnAdNotAvailable(AdFormat format);
    }

    /// <summary>
    /// Action for the service player callback.
    /// </summary>
    public enum AdAction
    {
        /// <summary>
        /// Impression is 0, the value of an unset AdAction.
        /// </summary>
        Impression,
        Failed,
        Clicked,
        ClosedEarly
    }

    /// <summary>
    /// Optional callback to know when an ad has started playing.
    /// </summary>
    public interface IPlayCallback {
        /// <summary>
        /// To be called when the user has been served with an ad from the backend.
        /// </summary>
        /// <param name="format">Ad format</param>
        void OnAdWatched(AdFormat format);
        /// <summary>
        /// To be called when the ad has been closed
        /// </summary>
        /// <param name="format">Ad format</param>
		void OnAdClosed(AdFormat format);
		/// <summary>
		/// To be called when average watching ad has been made 
		/// </summary>
		/// <param name="format">Watched Format</param>
		void OnAdWatchStarted(AdFormat format);
    }

    /// <summary>
    /// The public interface for the ad service that enables the calling code to request and watch ads
    /// </summary>
    public interface IAdService {
        /// <summary>
        /// Check if an ad of the format is ready to be played
        /// </summary>
        /// <param name="format">Ad format</param>
        /// <returns>True if play is available</returns>
        bool HasAd(AdFormat format);

        /// <summary>
        /// Call to play the ad if one is available
        /// </summary>
        /// <param name="format">Ad format</param>
        void PlayAd(AdFormat format);

        /// <summary>
        /// Use to request an ad from the backend if available
        /// </summary>
        /// <param name="format">Ad format</param>
        void RequestAd(AdFormat format);

        /// <summary>
        /// To register with the service a callback to handle the result of the request
        /// </summary>
        /// <param name="callback">Callback to register</param>
        /// <returns>Instance of the service for continuation</returns>
        IAdService RegisterRequestCallback(IRequestCallback callback);

        /// <summary>
        /// Use to stop notifications
        /// </summary>
        /// <param name="callback">Callback</param>
        void UnregisterRequestCallback(IRequestCallback callback);

        /// <summary>
        /// To register a callback for playing the ad
        /// </summary>
        /// <param name="callback">Callback to register</param>
        /// <returns>Instance of the service for continuation</returns>
        IAdService RegisterPlayerCallback(IPlayCallback callback);

        /// <summary>
        /// To unregister
        /// </summary>
        /// <param name="callback">Callback to unregister</param>
        void UnregisterPlayerCallback(IPlayCallback callback);
    }
}
