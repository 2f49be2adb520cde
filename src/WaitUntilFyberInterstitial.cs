/*
 * Custom yield instruction that a coroutine can wait on. On iOS and Android it requests an
 * interstitial through AdService, plays it once it is available, and lets the coroutine resume
 * after the ad closes or none is available. On other platforms keepWaiting is false from the
 * start, so the wait ends at once.
 */
using OblaTia;
using UnityEngine;

/// <summary>
/// A helper that will ask for a Fyber interstitial and then wait until done.
/// </summary>
class WaitUntilFyberInterstitial : CustomYieldInstruction, IPlayCallback, IRequestCallback
{
    /// <summary>
    /// Set only on mobile; Finish clears it once the ad closes or is unavailable.
    /// </summary>
    bool IsWatching = false;

    public WaitUntilFyberInterstitial()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("WaitUntilFyberInterstitial: requesting interstitial");
            IsWatching = true;
            AdService.Service
                .RegisterRequestCallback(this)
                .RequestAd(AdFormat.Interstitial);
        }
        else
        {
            IsWatching = false;
        }
    }

    public override bool keepWaiting
    {
        get
        {
            return IsWatching;
        }
    }

    void Finish()
    {
        // Both registrations are removed so later ad events no longer reach this finished
        // instance.
        AdService.Service.UnregisterPlayerCallback(this);
        AdService.Service.UnregisterRequestCallback(this);

        IsWatching = false;
    }

    public void OnAdWatched(AdFormat format)
    {
    }

    public void OnAdClosed(AdFormat format)
    {
        Debug.Log("WaitUntilFyberInterstitial OnWatched interstitial");
        Finish();
    }

    public void OnAdWatchStarted(AdFormat format)
    {
    }

    public void OnAdAvailable(AdFormat adFormat)
    {
        Debug.Log("WaitUntilFyberInterstitial OnAdAvailable");
        // The player callback is registered just before playing, so its OnAdClosed ends the wait.
        AdService.Service
            .RegisterPlayerCallback(this)
            .PlayAd(AdFormat.Interstitial);
    }

    public void OnAdNotAvailable(AdFormat adFormat)
    {
        Debug.Log("WaitUntilFyberInterstitial OnAdNotAvailable");
        Finish();
    }
}
