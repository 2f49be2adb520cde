// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api, an ad service that is not rebuilt): an ad with a well-formed ad unit id loads in a second of game time while the network is up, and a shown ad runs opening → started → rewarded → closed over StandIn.AdLength seconds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }
        public static void Initialize(string appId) { AppId = appId; }

        /// <summary>How the stand-in plays its ads (not a Google API).</summary>
        public static class StandIn
        {
            public const float LoadTime = 1f;
            /// <summary>Seconds of game time that a shown ad runs before it rewards and closes.</summary>
            public static float AdLength = 5f;

            static readonly List<KeyValuePair<float, Action>> s_Due = new List<KeyValuePair<float, Action>>();
            static Action s_CloseShowing;
            static StandIn() { EngineLoop.BeforeUpdate += RunDue; }

            internal static void After(float seconds, Action action) { s_Due.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, action)); }

            static void RunDue()
            {
                var due = s_Due.Where(d => d.Key <= Time.realtimeSinceStartup).ToList();
                foreach (var d in due)
                {
                    s_Due.Remove(d);
                    d.Value();
                }
            }

            /// <summary>Why a load of this ad unit fails, or null when it loads.</summary>
            internal static string LoadError(string adUnitId)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) return "Network Error";
                if (adUnitId == null || !adUnitId.StartsWith("ca-app-pub-")) return "Invalid ad unit id: " + adUnitId;
                return null;
            }

            /// <summary>Plays a shown ad: opening and started at once, then after AdLength the reward (when it has one) and
            /// the close, unless the player closed it early.</summary>
            internal static void Play(Action opening, Action started, Action rewarded, Action closed)
            {
                opening();
                started();
                bool open = true;
                s_CloseShowing = () => { if (open) { open = false; closed(); } };
                After(AdLength, () =>
                {
                    if (!open) return;
                    open = false;
                    rewarded?.Invoke();
                    closed();
                });
            }

            /// <summary>The player closes the ad that is showing before it ends (a test's own call).</summary>
            public static void CloseEarly() { s_CloseShowing?.Invoke(); s_CloseShowing = null; }
        }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd s_Instance;
        public static RewardBasedVideoAd Instance => s_Instance ?? (s_Instance = new RewardBasedVideoAd());

        bool m_Loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            var error = MobileAds.StandIn.LoadError(adUnitId);
            MobileAds.StandIn.After(MobileAds.StandIn.LoadTime, () =>
            {
                if (error != null) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
                m_Loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => m_Loaded;

        /// <summary>A loaded ad is used up by showing it; showing none does nothing.</summary>
        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            MobileAds.StandIn.Play(() => OnAdOpening?.Invoke(this, EventArgs.Empty), () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () => OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 }), () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class InterstitialAd
    {
        readonly string m_AdUnitId;
        bool m_Loaded;
        bool m_Destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { m_AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            var error = MobileAds.StandIn.LoadError(m_AdUnitId);
            MobileAds.StandIn.After(MobileAds.StandIn.LoadTime, () =>
            {
                if (m_Destroyed) return;
                if (error != null) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error }); return; }
                m_Loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => m_Loaded && !m_Destroyed;

        public void Show()
        {
            if (!IsLoaded()) return;
            m_Loaded = false;
            MobileAds.StandIn.Play(() => OnAdOpening?.Invoke(this, EventArgs.Empty), () => { }, null, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy() { m_Destroyed = true; m_Loaded = false; }
    }
}
