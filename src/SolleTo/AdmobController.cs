/*
 * Runs the ad service on Google Mobile Ads. The constructor initializes the SDK with the
 * platform's app id and builds one AdContainer and one AdEventsHandler, which both the requester
 * and the player are given. Requests and plays are passed to those two helpers. Their results come
 * back as SDK events, which the handler forwards to the callbacks registered through this service.
 * HasAd only reads the shared container. The handler is kept in a static field, so building a
 * second controller points that field at the new handler.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using OblaTia;

namespace SolleTo
{
    /// <summary>
    /// The ad service over AdMob: AdmobRequester loads ads, AdmobPlayer shows them, and
    /// AdEventsHandler turns the SDK's events into the service's request and play callbacks.
    /// </summary>
    public class AdmobController : IAdService
    {
        public static AdEventsHandler adEvents;

        private readonly AdContainer ads = new AdContainer();
        private readonly AdmobRequester requester;
        private readonly AdmobPlayer player;

        public AdmobController()
        {
            MobileAds.Initialize(AdmobIds.GetAdmobAppId());
            adEvents = new AdEventsHandler();
            requester = new AdmobRequester(ads, adEvents);
            player = new AdmobPlayer(ads, adEvents);
        }

        public bool HasAd(AdFormat format)
        {
            // An ad counts as ready only once its object exists and the SDK reports it loaded;
            // before the first request the field is still null. Any format other than these two
            // gives false.
            if (format == AdFormat.RewardedVideo)
            {
                return ads.rewardedVideoAd != null && ads.rewardedVideoAd.IsLoaded();
            }
            if (format == AdFormat.Interstitial)
            {
                return ads.interstialAd != null && ads.interstialAd.IsLoaded();
            }
            return false;
        }

        public void PlayAd(AdFormat format)
        {
            player.PlayAd(format);
        }

        public void RequestAd(AdFormat format)
        {
            requester.RequestAd(format);
        }

        /// <summary>
        /// Returns the service itself so that registrations can be chained.
        /// </summary>
        public IAdService RegisterRequestCallback(IRequestCallback callback)
        {
            adEvents.RegisterRequestEvents(callback);
            return this;
        }

        public void UnregisterRequestCallback(IRequestCallback callback)
        {
            adEvents.UnregisterRequestEvents(callback);
        }

        public IAdService RegisterPlayerCallback(IPlayCallback callback)
        {
            adEvents.RegisterPlayEvents(callback);
            return this;
        }

        public void UnregisterPlayerCallback(IPlayCallback callback)
        {
            adEvents.UnregisterPlayEvents(callback);
        }
    }

    /// <summary>
    /// The ads currently held: the rewarded video singleton and the one interstitial.
    /// </summary>
    public class AdContainer
    {
        /// <summary>
        /// Rewarded videos and interstitials each have a single slot, so a new ad object stored
        /// here replaces the previous one.
        /// </summary>
        public RewardBasedVideoAd rewardedVideoAd;
        public InterstitialAd interstialAd;
    }

    /// <summary>
    /// Hands the SDK's ad events to every registered callback, with the ad's format. A callback
    /// registers once, however often it asks.
    /// </summary>
    public class AdEventsHandler
    {
        private readonly List<IRequestCallback> requestCallbacks = new List<IRequestCallback>();
        private readonly List<IPlayCallback> playCallbacks = new List<IPlayCallback>();

        public void RegisterRequestEvents(IRequestCallback callback)
        {
            // Contains before Add keeps a callback from being called twice per event. Removing a
            // callback that was never added does nothing.
            if (!requestCallbacks.Contains(callback)) requestCallbacks.Add(callback);
        }

        public void UnregisterRequestEvents(IRequestCallback callback)
        {
            requestCallbacks.Remove(callback);
        }

        public void RegisterPlayEvents(IPlayCallback callback)
        {
            if (!playCallbacks.Contains(callback)) playCallbacks.Add(callback);
        }

        public void UnregisterPlayEvents(IPlayCallback callback)
        {
            playCallbacks.Remove(callback);
        }

        /// <summary>
        /// Every lambda added here stays attached to the ad object, so calling this twice for the
        /// same ad makes each event reach the callbacks twice.
        /// </summary>
        public void RegisterEvents(RewardBasedVideoAd ad)
        {
            // OnAdWatched comes only from the reward event, so a video closed early gives
            // OnAdWatchStarted and OnAdClosed without OnAdWatched.
            ad.OnAdLoaded += (sender, args) => AdAvailable(AdFormat.RewardedVideo);
            ad.OnAdFailedToLoad += (sender, args) => AdNotAvailable(AdFormat.RewardedVideo, args.Message);
            ad.OnAdStarted += (sender, args) => AdWatchStarted(AdFormat.RewardedVideo);
            ad.OnAdRewarded += (sender, args) => AdWatched(AdFormat.RewardedVideo);
            ad.OnAdClosed += (sender, args) => AdClosed(AdFormat.RewardedVideo);
        }

        /// <summary>
        /// An interstitial has no reward: it counts as watched once it opens.
        /// </summary>
        public void RegisterEvents(InterstitialAd ad)
        {
            ad.OnAdLoaded += (sender, args) => AdAvailable(AdFormat.Interstitial);
            ad.OnAdFailedToLoad += (sender, args) => AdNotAvailable(AdFormat.Interstitial, args.Message);
            ad.OnAdOpening += (sender, args) =>
            {
                // Started goes first, then watched, the same order a rewarded video gives.
                AdWatchStarted(AdFormat.Interstitial);
                AdWatched(AdFormat.Interstitial);
            };
            ad.OnAdClosed += (sender, args) => AdClosed(AdFormat.Interstitial);
        }

        /// <summary>
        /// Off device the SDK plays nothing, so the editor plays the whole ad at once.
        /// </summary>
        public void FireDummyAdPlayedEvents(AdFormat format)
        {
            AdWatchStarted(format);
            AdWatched(format);
            AdClosed(format);
        }

        public void FireDummyAdRequestedEvents(AdFormat format)
        {
            // Reports the ad as available straight away, with no SDK request behind it.
            AdAvailable(format);
        }

        public void RequestTimedOut(AdFormat format)
        {
            // Goes through the same path as a load failure, so request callbacks see
            // OnAdNotAvailable and a warning is logged.
            AdNotAvailable(format, "request timed out");
        }

        private void AdAvailable(AdFormat format)
        {
            // The loop runs over a copy, so a callback may register or unregister during the call
            // without the list changing under the foreach, which would throw.
            foreach (var callback in requestCallbacks.ToArray()) callback.OnAdAvailable(format);
        }

        private void AdNotAvailable(AdFormat format, string reason)
        {
            UnityEngine.Debug.LogWarning("ad not available: " + format + ", " + reason);
            foreach (var callback in requestCallbacks.ToArray()) callback.OnAdNotAvailable(format);
        }

        private void AdWatchStarted(AdFormat format)
        {
            foreach (var callback in playCallbacks.ToArray()) callback.OnAdWatchStarted(format);
        }

        private void AdWatched(AdFormat format)
        {
            foreach (var callback in playCallbacks.ToArray()) callback.OnAdWatched(format);
        }

        private void AdClosed(AdFormat format)
        {
            foreach (var callback in playCallbacks.ToArray()) callback.OnAdClosed(format);
        }
    }
}
