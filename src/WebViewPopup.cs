/*
 * Builds web page requests and shows them in an embedded UniWebView. WebViewPopupVO factories
 * format URLs from PVSettings, and the account-related pages also include the user's token. ShowVP
 * decides whether the coin count replaces the logo. Show attaches a UniWebView to webTransform,
 * hooks page, message, close and orientation events, loads the URL, and listens for player updates
 * to refresh the coin label. Hide unregisters, destroys the view and dispatches ForceSync 4
 * seconds later. The page messages "close" and "vouchers-updated" close the popup or schedule that
 * same sync.
 */
using System.Collections;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A value type, so each popup receives its own copy. Url and JavascriptToInject default to null.
/// </summary>
public struct WebViewPopupVO
{
    public string Url;
    public bool ShowVP;
    /// <summary>
    /// When non-empty, this script is added after the first page finishes loading.
    /// </summary>
    public string JavascriptToInject;

    /// <summary>
    /// The format argument order differs from the placeholder numbers: {5} is voucherId. For
    /// example, id 42 produces "/voucher/?id=42&amp;plugin=...".
    /// </summary>
    public static WebViewPopupVO VoucherUrl(int voucherId)
    {
        // If the token text is null, the query carries the word "empty" in its place.
        var token = IdentityBackend.Instance.UserToken.ToString();
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/voucher/?id={5}&plugin={1}&application_id={2}&partner={3}&token={4}",
                                PVSettings.AuthWebBaseURL,
                                PVSettings.PluginID,
                                PVSettings.Instance.ApplicationID,
                                PVSettings.Instance.PartnerID,
                                token != null ? token : "empty",
                                             voucherId),
            ShowVP = false
        };
    }

    /// <summary>
    /// The only factory here that sets ShowVP to true. Even so, the coin count appears only when a
    /// user is present.
    /// </summary>
    public static WebViewPopupVO VoucherShopUrl()
    {
        var token = IdentityBackend.Instance.UserToken.ToString();
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/voucher-shop/?id=1&plugin={1}&application_id={2}&partner={3}&token={4}",
                                PVSettings.AuthWebBaseURL,
                                PVSettings.PluginID,
                                PVSettings.Instance.ApplicationID,
                                PVSettings.Instance.PartnerID,
                                token != null ? token : "empty"),
            ShowVP = true
        };
    }

    public static WebViewPopupVO MyAccountUrl()
    {
        var token = IdentityBackend.Instance.UserToken.ToString();
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/login/?plugin={1}&application_id={2}&partner={3}&token={4}",
                                PVSettings.AuthWebBaseURL,
                                PVSettings.PluginID,
                                PVSettings.Instance.ApplicationID,
                                PVSettings.Instance.PartnerID,
                                token != null ? token : "empty"),
            ShowVP = false
        };
    }

    /// <summary>
    /// Carries no token. The "#faq" fragment selects the section within the page.
    /// </summary>
    public static WebViewPopupVO FAQUrl()
    {
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/support-pv/?plugin={1}&application_id={2}#faq",
                                PVSettings.AuthWebBaseURL,
                                PVSettings.PluginID,
                                PVSettings.Instance.ApplicationID),
            ShowVP = false
        };
    }

    public static WebViewPopupVO ConsentUrl()
    {
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/support-pv/?plugin={1}&application_id={2}#consent",
                PVSettings.AuthWebBaseURL,
                PVSettings.PluginID,
                PVSettings.Instance.ApplicationID),
            ShowVP = false
        };
    }

    /// <summary>
    /// Here {1} is ApplicationID and {2} is PluginID, the reverse of most of the other factories.
    /// </summary>
    public static WebViewPopupVO PrivacyUrl()
    {
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/support-pv/?legal_package_id=13&section=privacy-policy&lang=da&application_id={1}&plugin={2}",
                PVSettings.AuthWebBaseURL,
                PVSettings.Instance.ApplicationID,
                PVSettings.PluginID ),
            ShowVP = false
        };
    }
    /// <summary>
    /// Uses the first LegalPackageIDs entry as {3}, so that array must have at least one element.
    /// </summary>
    public static WebViewPopupVO TermsUrl()
    {
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/support-pv/?section=terms-conditions&application_id={1}&legal_package_id={3}&plugin={2}&lang=da",
                                PVSettings.AuthWebBaseURL,
                                PVSettings.Instance.ApplicationID,
                                PVSettings.PluginID,
                                PVSettings.LegalPackageIDs[ 0 ]),
            ShowVP = false
        };
    }

    public static WebViewPopupVO ContactUrl()
    {
        return new WebViewPopupVO
        {
            Url = string.Format("{0}/support-pv/?application_id={1}&plugin={2}#contact-us",
                PVSettings.AuthWebBaseURL,
                PVSettings.Instance.ApplicationID,
                PVSettings.PluginID ),
            ShowVP = false
        };
    }
}

[RequireComponent(typeof(Canvas))]
public class WebViewPopup : MidaVel.PopupMediator.Popup<WebViewPopupVO>
{

    [Header("Editor control")]
    private bool ShowWebPageInEditor = true;
    [Header("Buttons")]
    [SerializeField] private Button CloseBtn;
    [SerializeField] private Button BackBtn;

    [Header("Icons")]
    [SerializeField] private GameObject LogoCenter;

    [Header("Coins")]
    [SerializeField] private GameObject CoinCount;
    [SerializeField] private TextMeshProUGUI VPLabel;

    [Header("Web view")]
    [SerializeField] private RectTransform webTransform;

    /// <summary>
    /// Created on each Show, and destroyed in Hide or when the popup object is destroyed.
    /// </summary>
    private UniWebView uniWebView;

    public override void Awake()
    {
        base.Awake();
        // Both buttons are optional. An unassigned button simply gets no listener.
        if ( CloseBtn )
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
        }

        if( BackBtn )
        {
            BackBtn.onClick.AddListener(OnBackClicked);
        }

    }

    /// <summary>
    /// Removes the web view if the popup is destroyed while it is still showing.
    /// </summary>
    void OnDestroy()
    {
        if ( uniWebView )
        {
            Destroy( uniWebView );
        }
    }

    private void OnBackClicked()
    {
        // Steps back through the page history first. The popup closes only when there is no
        // history or no view.
        if( uniWebView && uniWebView.CanGoBack )
        {
            uniWebView.GoBack();
        }
        else
        {
            OnCloseClick();
        }
    }

    public override void Show(WebViewPopupVO viewObject)
    {
        base.Show(viewObject);

        // Only the part before '?' is printed, so query values such as the token stay out of the
        // log. A null or empty Url is printed unchanged.
        MonoBehaviour.print( "Opening webview with url: " + ( string.IsNullOrEmpty( viewObject.Url ) ? viewObject.Url : viewObject.Url.Split( '?' )[ 0 ] ) );

        //Initialize the inside the popup
        uniWebView = webTransform.gameObject.AddComponent<UniWebView>();
        // Fits the native view to the webTransform rectangle. OnLoadComplete and
        // OnOrientationChanged repeat this.
        uniWebView.ReferenceRectTransform = webTransform;
        uniWebView.UpdateFrame();
        // Fills in the current balance. OnPlayerUpdated keeps it current while the popup is open.
        VPLabel.text = BackendAdapter.Instance.GetPlayer().vp.ToString();

        //Add callbacks
        uniWebView.OnMessageReceived += OnReceivedMessage;
        uniWebView.OnPageFinished += OnLoadComplete;
        uniWebView.OnShouldClose += OnWebViewShouldClose;
        uniWebView.OnOrientationChanged += OnOrientationChanged;

        //Load webpage
        uniWebView.Load( viewObject.Url );
        //setting false will disable transition animations.
        uniWebView.Show( false );
        // In the editor, the URL is also opened in the system browser.
        if ( ShowWebPageInEditor && Application.isEditor)
        {
            Application.OpenURL( viewObject.Url );
        }

        // The coin count replaces the logo only when a user exists and the view object asks for
        // it.
        bool showCoins = IdentityBackend.Instance.HasPVUser && viewObject.ShowVP;
        LogoCenter.gameObject.SetActive(!showCoins);
        CoinCount.gameObject.SetActive(showCoins);

        //Register for events from JS
        Notifications.Instance.Register( Notifications.PlayerDataUpdated, OnPlayerUpdated );
        canvas = GetComponent<Canvas>();
        // A sorting order of at least 3 keeps the web view's canvas above the GameEndingPopup
        // topbar, which uses 2.
        if (canvas.sortingOrder < 3)
            canvas.sortingOrder = 3;

        if( !string.IsNullOrEmpty( ViewObject.JavascriptToInject ) )
        {
            //Inject javascript once the website is loaded
            uniWebView.OnPageFinished += InjectJavaScript;
        }
        // Page-finished handlers run in the order they were added: frame refit, optional script
        // injection, then this broadcast.
        uniWebView.OnPageFinished += NewPageFinished;
    }

    /// <summary>
    /// Broadcast after every finished page load, including later navigations, not just the first
    /// page.
    /// </summary>
    void NewPageFinished( UniWebView webView, int statusCode, string url )
    {
        Notifications.Instance.Dispatch( "UniWebView.NewPageLoaded" );
    }

    /// <summary>
    /// The result code "0" means success, and any other code is logged. The handler removes itself
    /// afterwards, so the script is injected once per Show even when more pages load.
    /// </summary>
    void InjectJavaScript( UniWebView webView, int statusCode, string url )
    {
        webView.AddJavaScript( ViewObject.JavascriptToInject, payload =>
        {
            //check result code, "0" for success
            if( payload.resultCode != "0" )
            {
                PVLog.LogError( "Couldn't inject the javascript provided. Please check that it compiles and that there are no other issues with it! (Error code: " + payload.resultCode );
            }
        } );

        //No need to inject anymore
        uniWebView.OnPageFinished -= InjectJavaScript;
    }

    /// <summary>
    /// Re-fits the native view to the rectangle after the screen turns, since the layout has
    /// changed.
    /// </summary>
    void OnOrientationChanged( UniWebView webView, ScreenOrientation orientation )
    {
        //Adjust web view to ehe anchors
        uniWebView.ReferenceRectTransform = webTransform;
        uniWebView.UpdateFrame();
    }

    /// <summary>
    /// Static cache shared by every instance, loaded lazily. If GetData returns null, an error is
    /// logged and the lookup is tried again on the next access.
    /// </summary>
    private static AppOrientationObject _appOrientation;
    private static AppOrientationObject AppOrientation
    {
        get
        {
            if( _appOrientation == null )
            {
                _appOrientation = AppOrientationObject.GetData();

                if( _appOrientation == null )
                {
                    Debug.LogError( "AppOrientationObject data not found" );
                }
            }

            return _appOrientation;
        }
    }

    public override void Hide()
    {
        base.Hide();
        Notifications.Instance.Unregister( Notifications.PlayerDataUpdated, OnPlayerUpdated );

        // Cancels any sync still waiting from a "vouchers-updated" message, so a single ForceSync
        // fires 4 seconds after hiding.
        StopAllCoroutines();
        StartCoroutine( WaitToSync( 4 ) );

        //Destroy uniWebView
        if ( uniWebView )
        {
            Destroy( uniWebView );
            uniWebView.OnPageFinished -= NewPageFinished;
        }    
    }

    /// <summary>
    /// Waits delay seconds, then asks for a forced sync with the payload true.
    /// </summary>
    IEnumerator WaitToSync(int delay)
    {
        yield return new WaitForSeconds(delay);
        Notifications.Instance.Dispatch( Notifications.ForceSync, true );
    }

    private void OnPlayerUpdated( object payload )
    {
        // Expects the payload to be a Player and shows its vp value.
        var data = payload as Player;
        VPLabel.text = data.vp.ToString();        
    }

    /// <summary>
    /// Also closes the popup when the page itself asks to close.
    /// </summary>
    private bool OnWebViewShouldClose( UniWebView webView )
    {
        OnCloseClick();
        //Return true to allow UniWebView to execute close operation with transition animation.
        //Return false to do nothing, so you can close the WebView later.
        return true;        
    }

    /// <summary>
    /// Re-applies the rectangle after each page load.
    /// </summary>
    private void OnLoadComplete( UniWebView webView, int statusCode, string url )
    {
        //Set correct anchors etc
        uniWebView.ReferenceRectTransform = webTransform;
        uniWebView.UpdateFrame();
    }

    /// <summary>
    /// Parse incoming dispatched calls
    /// Sample javascript calls:
    /// <row id = "" onclick = "uniwebview://Close()" > Testing </ row >
    ///
    /// <row id = "" onclick = "uniwebview://JavaScript( voucherId )" > Testing </ row >
    /// </summary>
    ///
    /// JavaScript Hooks
    /// webkit.messageHandlers.{Path}.postMessage({msg})
    /// 
    /// <param name="webView"></param>
    /// <param name="message"></param>
    private void OnReceivedMessage( UniWebView webView, UniWebViewMessage message )
    {
        Debug.Log( message.RawMessage + "     " + message.Path );

        // Every message is rebroadcast before it is handled here, so other listeners also see
        // paths that this popup doesn't know.
        Notifications.Instance.Dispatch( "UniWebView.MessageReceived", message );

        // Path, which came from our link. e.g. Call("Close") => close
        if ( message.Path.Equals( "close" ) )
        {
            OnCloseClick();
        }
        else if (message.Path.Equals("vouchers-updated"))
        {
            // Each such message starts its own 4-second wait, and each of those waits dispatches
            // ForceSync when it ends.
            StartCoroutine(WaitToSync(4));
        }
        else
        {
            Debug.LogError( "WebView UNKNOWN message: " + message.RawMessage );
        }
    }
}
