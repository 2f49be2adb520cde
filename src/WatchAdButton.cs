/*
 * Runs a watch-ad UI for one serialized ad format. It requests the ad from AdService, switches
 * between loading, ready, watched, failed and no-internet layouts, and plays the ad when clicked.
 * UpdateAdButtonState makes the central decision and is called on enable, on reset, after clicks
 * and after ad callbacks. A click before the ad has loaded sets isAdRequested, so the ad plays by
 * itself once it becomes available. After a close, an "Ad Watched" notification reports whether
 * the ad was watched to the end.
 */
using MidaVel.Plugin.Backend;
using OblaTia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdButton : MonoBehaviour, IPlayCallback, IRequestCallback
{
    [SerializeField]
    AdFormat adFormat;
    [SerializeField]
    Button watchButton;
    [SerializeField]
    Button tryAgainButton;
    [SerializeField]
    Button noInternetButton;
    [SerializeField]
    GameObject loadingAdObject;
    [SerializeField]
    GameObject adWatchedObject;
    [SerializeField]
    List<GameObject> hideWhileLoading;

    /// <summary>
    /// True when the user clicked before an ad had loaded; SetAdButtonsReady consumes it to start
    /// playback.
    /// </summary>
    private bool isAdRequested = false;
    /// <summary>
    /// Set by the loading layout and cleared by every other layout; read on click to toggle the
    /// loading indicator and the hidden objects.
    /// </summary>
    private bool isLoading = false;

    private enum States
    {
        NotWatched = 0,
        Watched = 1,
        IsWatching = 2
    }
    /// <summary>
    /// Watched lasts until a reset and keeps the watch button non-interactive.
    /// </summary>
    private States state = States.NotWatched;


    private void Start()
    {
        // Registered in Start and removed in OnDestroy, so a new game resets the button even while
        // it is disabled.
        Notifications.Instance.Register("On New Game", ResetButtonClicked);
    }

    private void OnEnable()
    {
        watchButton.onClick.AddListener(OnWatchAdButtonClicked);
        // Try-again and no-internet both reset to NotWatched and rerun the state check, which
        // issues a new request if no ad is loaded.
        tryAgainButton.onClick.AddListener(() => ResetButtonClicked(null));
        noInternetButton.onClick.AddListener(() => ResetButtonClicked(null));
        UpdateAdButtonState();
    }

    void OnDisable()
    {
        watchButton.onClick.RemoveListener(OnWatchAdButtonClicked);
        // Callbacks are dropped on disable; when OnEnable's state update requests an ad, it
        // registers the request callback again.
        AdService.Service.UnregisterRequestCallback(this);
        AdService.Service.UnregisterPlayerCallback(this);
    }

    void OnDestroy()
    {
        Notifications.Instance.Unregister("On New Game", ResetButtonClicked);
    }

    void UpdateAdButtonState()
    {
        // Offline, the no-internet layout is shown and the method returns, unless an ad is already
        // loaded; then the ready layout replaces it and the checks below still run.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SetAdButtonsNoInternet();
            if (AdService.Service.HasAd(adFormat))
            {
                SetAdButtonsReady();
            }
            else
            {
                return;
            }
        }
        // Order matters: Watched wins over a loaded ad, a loaded ad wins over a watch in progress,
        // and a new request is made only when none of these applies.
        if (state == States.Watched)
        {
            SetAdButtonsWatched();
        }
        else if (AdService.Service.HasAd(adFormat))
        {
            SetAdButtonsReady();
        }
        else if (state == States.IsWatching)
        {
            SetAdButtonsLoading();
        }
        else
        {
            AdService.Service.RegisterRequestCallback(this).RequestAd(adFormat);
            SetAdButtonsLoading();
        }
    }

    internal void ResetButtonClicked(object payload)
    {
        state = States.NotWatched;
        UpdateAdButtonState();
    }

    public void OnWatchAdButtonClicked()
    {
        // Uses isLoading from the last layout: the loading indicator is shown, and the
        // hideWhileLoading objects are hidden, only if the button was already loading.
        loadingAdObject.gameObject.SetActive(isLoading);
        // Example: a click while loading sets this true, and the update below shows loading; when
        // OnAdAvailable arrives, SetAdButtonsReady plays the ad.
        isAdRequested = !AdService.Service.HasAd(adFormat);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(!isLoading);
        }

        Notifications.Instance.Dispatch("Play Button Sound", null);
        state = States.IsWatching;
        AdService.Service
            .RegisterPlayerCallback(this)
            .PlayAd(adFormat);
        UpdateAdButtonState();
    }

    void SetAdButtonsReady()
    {
        isLoading = false;
        Debug.Log("SetAdButtonsReady");
        watchButton.gameObject.SetActive(true);
        watchButton.interactable = true;
        loadingAdObject.gameObject.SetActive(false);
        adWatchedObject.gameObject.SetActive(false);
        tryAgainButton.gameObject.SetActive(false);
        noInternetButton.gameObject.SetActive(false);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(true);
        }

        // Deferred playback for a click made before the ad loaded; the flag is cleared before
        // PlayAd so it runs once.
        if (isAdRequested)
        {
            state = States.IsWatching;
            isAdRequested = false;
            AdService.Service
                .RegisterPlayerCallback(this)
                .PlayAd(adFormat);
        }
    }

    void SetAdButtonsLoading()
    {
        isLoading = true;
        Debug.Log("SetAdButtonsLoading");
        // The watch button stays clickable while loading, so a click can queue playback through
        // isAdRequested.
        watchButton.gameObject.SetActive(true);
        watchButton.interactable = true;
        adWatchedObject.gameObject.SetActive(false);
        tryAgainButton.gameObject.SetActive(false);
        noInternetButton.gameObject.SetActive(false);
    }

    void SetAdButtonsWatched()
    {
        isLoading = false; 
        Debug.Log("SetAdButtonsWatched");
        watchButton.gameObject.SetActive(true);
        watchButton.interactable = false;
        loadingAdObject.gameObject.SetActive(false);
        adWatchedObject.gameObject.SetActive(true);
        tryAgainButton.gameObject.SetActive(false);
        noInternetButton.gameObject.SetActive(false);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(true);
        }
    }

    /// <summary>
    /// Like the watched layout but without the watched marker.
    /// </summary>
    void SetAdButtonsDisabled()
    {
        isLoading = false;
        watchButton.gameObject.SetActive(true);
        watchButton.interactable = false;
        loadingAdObject.gameObject.SetActive(false);
        adWatchedObject.gameObject.SetActive(false);
        tryAgainButton.gameObject.SetActive(false);
        noInternetButton.gameObject.SetActive(false);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(true);
        }
    }

    void SetAdButtonsFailed()
    {
        isLoading = false;
        Debug.Log("SetAdButtonsFailed");
        // The watch button stays visible but not interactive; only try-again is offered.
        watchButton.interactable = false;
        loadingAdObject.gameObject.SetActive(false);
        adWatchedObject.gameObject.SetActive(false);
        tryAgainButton.gameObject.SetActive(true);
        noInternetButton.gameObject.SetActive(false);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(true);
        }
    }

    /// <summary>
    /// Leaves the watch button's visibility and interactivity as they were.
    /// </summary>
    void SetAdButtonsNoInternet()
    {
        isLoading = false;
        Debug.Log("SetAdButtonsNoInternet");
        loadingAdObject.gameObject.SetActive(false);
        adWatchedObject.gameObject.SetActive(false);
        tryAgainButton.gameObject.SetActive(false);
        noInternetButton.gameObject.SetActive(true);
        for (int i = 0; i < hideWhileLoading.Count; i++)
        {
            hideWhileLoading[i].SetActive(true);
        }
    }





    /// <summary>
    /// Called when the requested ad has successfully loaded.
    /// </summary>
    public void OnAdAvailable(AdFormat format)
    {
        Debug.Log("OnAdAvailable= format: " + format.ToString() + " adFormat: " + adFormat.ToString());
        // Availability events for other formats are ignored.
        if (adFormat == format)
        {
            UpdateAdButtonState();
        }
    }

    public void OnAdNotAvailable(AdFormat format)
    {
        // Unlike OnAdAvailable, this does not compare the format; any failure shows the failed
        // layout.
        SetAdButtonsFailed();
    }

    public void OnAdWatched(AdFormat format)
    {
        state = States.Watched;
        // The layout update waits one frame through DelayedUpdateButtonState.
        StartCoroutine(DelayedUpdateButtonState());
    }

    public void OnAdClosed(AdFormat format)
    {
        // A close without an earlier OnAdWatched counts as not watched: state returns to
        // NotWatched and listeners get false.
        if (state != States.Watched)
        {
            state = States.NotWatched;
            Notifications.Instance.Dispatch("Ad Watched", false);
        }
        else if (state == States.Watched)
        {
            Notifications.Instance.Dispatch("Ad Watched", true);
        }
        StartCoroutine(DelayedUpdateButtonState());
    }

    IEnumerator DelayedUpdateButtonState()
    {
        // Waits one frame so the layout is re-evaluated after the current ad callback has
        // finished.
        yield return null;
        UpdateAdButtonState();
    }

    public void OnAdWatchStarted(AdFormat format)
    {
    }
}
