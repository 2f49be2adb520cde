/*
 * Queues AdMob load requests per ad format and sends them one at a time from a coroutine started
 * through AdService.StartCo. A request leaves the pending set when the events handler reports the
 * ad available or not available, or after a 25-second timeout. Only then does the coroutine move
 * on to the next format. Ad objects are created lazily in the shared AdContainer, and their events
 * are registered with AdmobController.adEvents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GoogleMobileAds.Api;
using System.Linq;
using OblaTia;

namespace SolleTo
{
    public class AdmobRequester : IRequestCallback
    {
        private AdContainer ads;
        /// <summary>
        /// Formats waiting for a load result; as a set it holds each format at most once, however
        /// often it is requested.
        /// </summary>
        private HashSet<AdFormat> pendingRequests = new HashSet<AdFormat>();
        /// <summary>
        /// Keeps a second queue coroutine from starting while one is still draining the set.
        /// </summary>
        private bool isProcessingRequests = false;

        public AdmobRequester(AdContainer adContainer, AdEventsHandler eventsHandler)
        {
            ads = adContainer;
            eventsHandler.RegisterRequestEvents(this);
        }

        public void RequestAd(AdFormat format)
        {
            // Nothing is queued when AdService already holds a loaded ad of this format.
            if (!AdService.Service.HasAd(format))
            {
                Debug.Log("admob request added to queue");
                pendingRequests.Add(format);
                // A running coroutine picks up the new entry, because it clears this flag only in
                // the same step in which it finds the set empty.
                if (!isProcessingRequests)
                {
                    AdService.StartCo(RunningRequestAd());
                }
            }
        }

        public void OnAdAvailable(AdFormat format)
        {
            // Removing the format ends the per-frame wait in RunningRequestAd for this request.
            pendingRequests.Remove(format);
        }

        public void OnAdNotAvailable(AdFormat format)
        {
            pendingRequests.Remove(format);
        }

        IEnumerator RunningRequestAd()
        {
            Debug.Log("admob starting request queue");
            isProcessingRequests = true;
            while (pendingRequests.Count > 0)
            {
                // A HashSet has no defined order, so formats are not always served in the order
                // they were requested.
                AdFormat request = pendingRequests.First();
                // The ad may have been loaded since it was queued; then no new request is sent,
                // and it is dropped from the set.
                if (!AdService.Service.HasAd(request))
                {
                    SendRequestAd(request);

                    // Real time is used, so the 25-second timeout still advances when
                    // Time.timeScale is zero.
                    float timeoutTime = Time.realtimeSinceStartup + 25;
                    if (Application.isEditor)
                    {
                        AdmobController.adEvents.FireDummyAdRequestedEvents(request);
                    }
                    // Polls once per frame until a callback or the timeout removes the format.
                    while (pendingRequests.Contains(request))
                    {
                        if (Time.realtimeSinceStartup > timeoutTime)
                        {
                            // Removing first lets the loop end on its next check after the yield;
                            // RequestTimedOut then reports the failure.
                            pendingRequests.Remove(request);
                            AdmobController.adEvents.RequestTimedOut(request);
                        }

                        yield return null;
                    }
                }
                else
                {
                    pendingRequests.Remove(request);
                }

                // Short pause between one request finishing and the next one starting.
                yield return new WaitForSeconds(0.1f);
            }
            isProcessingRequests = false;
            Debug.Log("admob request queue ended");
        }

        void SendRequestAd(AdFormat request)
        {
            if (request == AdFormat.RewardedVideo)
            {
                // The rewarded ad is the SDK's singleton, so it is fetched and its events
                // registered once, then reused for every later load.
                if (ads.rewardedVideoAd == null)
                {
                    // Get singleton reward based video ad reference.
                    ads.rewardedVideoAd = RewardBasedVideoAd.Instance;
                    AdmobController.adEvents.RegisterEvents(ads.rewardedVideoAd);
                }

                Debug.Log("AdmobRequest: " + request);
                AdRequest rAdRequest = BuildRequest();
                String rAdUnitId = AdmobIds.GetAdUnitId(AdFormat.RewardedVideo);
                // Load the rewarded video ad with our request.
                ads.rewardedVideoAd.LoadAd(rAdRequest, rAdUnitId);
            }
            else if (request == AdFormat.Interstitial)
            {
                // Any existing interstitial is destroyed and replaced, so each interstitial
                // request loads into a new object with newly registered events.
                if (ads.interstialAd != null)
                {
                    Debug.Log("Destroying interstitial from AdmobRequester");
                    ads.interstialAd.Destroy();
                    ads.interstialAd = null;
                }
                if (ads.interstialAd == null)
                {
                    // Create an interstitial.
                    Debug.Log("Creating a new interstitial from AdmobRequester");
                    String iAdUnitId = AdmobIds.GetAdUnitId(AdFormat.Interstitial);
                    ads.interstialAd = new InterstitialAd(iAdUnitId);
                    AdmobController.adEvents.RegisterEvents(ads.interstialAd);
                }

                Debug.Log("AdmobRequest: " + request);
                AdRequest iAdRequest = BuildRequest();
                // Load the interstitial with the request.
                ads.interstialAd.LoadAd(iAdRequest);
            }
            else
            {
                Debug.LogError("no requesthandler for admob: " + request);
            }
        }

        public AdRequest BuildRequest()
        {
            // A plain request with no extra settings, used for both formats.
            AdRequest adRequest = new AdRequest.Builder().Build();
            return adRequest;
        }
    }
}
