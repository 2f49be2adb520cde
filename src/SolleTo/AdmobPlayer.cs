/*
 * Shows the rewarded or interstitial ad held in the shared AdContainer. As the play callback
 * registered with the events handler in its constructor, it turns started, watched and closed
 * events into notifications. In the editor it fires dummy played events after showing, so the play
 * flow can run without a device.
 */
using MidaVel.Plugin.Backend;
using OblaTia;
using UnityEngine;

namespace SolleTo
{
    public class AdmobPlayer : IPlayCallback
    {
        private AdContainer ads;

        public AdmobPlayer(AdContainer adContainer, AdEventsHandler eventsHandler)
        {
            ads = adContainer;
            eventsHandler.RegisterPlayEvents(this);
        }

        public void OnAdClosed(AdFormat format)
        {
            if (format == AdFormat.Interstitial)
            {
                Debug.Log("Destroying interstitial from AdmobPlayer");
                // The closed interstitial is released here; the next interstitial request in
                // AdmobRequester creates a new one.
                ads.interstialAd.Destroy();
            }

            Notifications.Instance.Dispatch(AdServiceNotifications.NotificationIds.AdClosed, format);
        }

        public void OnAdWatched(AdFormat format)
        {
            Notifications.Instance.Dispatch(AdServiceNotifications.NotificationIds.AdWatched, format);
        }

        public void OnAdWatchStarted(AdFormat format)
        {
            Notifications.Instance.Dispatch(AdServiceNotifications.NotificationIds.AdStarted, format);
        }

        internal void PlayAd(AdFormat format)
        {
            // Relies on an earlier request through AdmobRequester having created the ad object in
            // the container.
            if (format == AdFormat.RewardedVideo)
            {
                ads.rewardedVideoAd.Show();
            }
            else if (format == AdFormat.Interstitial)
            {

                Debug.Log("Showing interstitial from AdmobPlayer");
                ads.interstialAd.Show();
            }
            else
            {
                Debug.LogError("cant play ad, format not supported, " + format);
            }

            // Simulated played events follow Show in the editor, so listeners still get a play
            // sequence.
            if (Application.isEditor)
            {
                AdmobController.adEvents.FireDummyAdPlayedEvents(format);
            }
        }
    }
}
