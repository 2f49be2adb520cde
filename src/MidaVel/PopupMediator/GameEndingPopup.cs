/*
 * Drives the end-of-game panel from a GameEndingPopupVO. Show picks the logged-in or logged-out
 * layout, counts the earned vouchers up from zero with a sound, bounces the label when the count
 * ends, and spawns a topbar copy that Hide destroys. Awake fills the base class's availableActions
 * table, keyed by each button's uiAction string. Those actions close the popup, open the voucher
 * shop in a WebViewPopup, or open the signup popup with links rerouted into a WebViewPopup.
 * DoubleVouchers reads the cached view object, so Show must run before it.
 */
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using static MidaVel.Plugin.SignupWizard_2_0.SignupPopup;
using UnityEngine;
using MidaVel.PopupMediator;
 
namespace MidaVel.PopupMediator
{
  public class GameEndingPopup : Popup<GameEndingPopupVO>
  {
    public VoucherAdUI voucherAdUI;
    [SerializeField] private PopupButton vouchersButton; 
    [SerializeField] private PopupButton closeButton;
    [SerializeField] private PopupButton nextButton;
    [SerializeField] private PopupButton registerButton;
    [SerializeField] private VoucherAdUI voucherAd;
    [SerializeField] private TMPro.TextMeshProUGUI voucherPoints;
    [SerializeField] private TextAnimation vouchersTextAnim;
    [SerializeField] private TMPro.TextMeshProUGUI vouchersEarned;
    [SerializeField] private GameObject LoggedInUI;
    [SerializeField] private GameObject NotLoggedInUI;
    [SerializeField] private GameObject topbarPrefab;

    /// <summary>
    /// Cached by Show. DoubleVouchers reads vouchersEarned from it later.
    /// </summary>
    GameEndingPopupVO vo;
    /// <summary>
    /// Looked up from the vouchersTextAnim object on each Show. It can be null, which the Show
    /// callback checks for.
    /// </summary>
    Animator textBounceAnim;
    /// <summary>
    /// A new copy is created on each Show and destroyed in Hide.
    /// </summary>
    GameObject topbarInstance;
    public override void Show( object viewObject )
    {
      base.Show( viewObject );

      vo = ( GameEndingPopupVO ) viewObject;

      if( vo.isLoggedIn )
      {
        LoggedInUI.gameObject.SetActive( true );
        NotLoggedInUI.gameObject.SetActive( false );
      }
      else
      {
        NotLoggedInUI.gameObject.SetActive( true );
        LoggedInUI.gameObject.SetActive( false );
      }

      textBounceAnim = vouchersTextAnim.GetComponent<Animator>();
      // Counts the label from 0 up to vouchersEarned with the "CoinPling" sound. The uint value is
      // cast to int, so amounts above int.MaxValue would turn negative. The lambda is the
      // completion callback; it triggers the bounce, or logs a warning when no Animator is found.
      vouchersTextAnim.PlayAnimation( vouchersEarned, ( int ) vo.vouchersEarned, 0, "CoinPling", 100, 0.001f, () =>
                     {
                       if( textBounceAnim != null )
                       {
                         textBounceAnim.SetTrigger( "Bounce" );
                       }
                       else
                       {
                         Debug.LogWarning( "Bounce animator for the popup " + gameObject.name + " doesn't exist!" );
                       }
                     } );

      topbarInstance = Instantiate( topbarPrefab );
      // Sorting order 2 draws the topbar above canvases with a lower order. WebViewPopup raises
      // itself to at least 3, so web pages opened from here cover this topbar.
      topbarInstance.GetComponent<Canvas>().sortingOrder = 2;
    }

    public override void Hide()
    {
      base.Hide();
      Destroy( ( topbarInstance ) );
    }
    
    public override void Awake()
    {
      base.Awake();
      
      //Actions we can fire from ui
      availableActions[ "goToUrl" ] = OnVoucherAdClick;
      // Both action names lead to the same handler. Either route ends in the voucher ad or in the
      // signup flow.
      availableActions[ "arrow-goToUrl" ] = OnVoucherAdClick;
      // The close and next buttons do the same thing: both call OnCloseClick.
      availableActions[ closeButton.uiAction ] = o =>
      {
        OnCloseClick();
        Debug.Log( "Close" );
      };
      availableActions[ nextButton.uiAction ] = o =>
      {
        OnCloseClick();
        Debug.Log( "Close" );
      };

      availableActions[ vouchersButton.uiAction ] = o =>
      {        
        PopupUtility.OpenPopup( typeof( WebViewPopup ).Name, WebViewPopupVO.VoucherShopUrl() );
        Debug.Log( "Voucher shop");
      };

      availableActions[ registerButton.uiAction ] = o =>
      {
        var linkAdapter = BackendAdapter.Instance.GetPlatformLinks();
        var signupLinks = linkAdapter.GetSignupLinks();

        // Redirects the signup links' URL opening, so each link loads inside a WebViewPopup and
        // not in an external browser.
        signupLinks.OpenURL = url =>
        {
          PopupUtility.OpenPopup( typeof( WebViewPopup ).Name, new WebViewPopupVO { Url = url } );
        };

        var data = new SignupPopupVO
        {
          platformLinks = signupLinks
        };

        PopupUtility.OpenPopup( typeof( SignupPopup ).Name, data );

        // A one-shot listener for the next LoginStatusChanged. The payload is cast to bool, and a
        // true value is only logged. A new listener is registered each time this action fires.
        Notifications.RegisterOneShot( Notifications.LoginStatusChanged, loggedIn =>
        {
          if( ( bool ) loggedIn )
          {
            PVLog.Log( "Player logged in!", Color.magenta );
          }
        } );
      };
    }

    public void DoubleVouchers()
    {
      // Doubles the earned amount in uint arithmetic. For example, 40 earned gives 80, and the
      // label animates from 40 up to 80. Values above uint.MaxValue / 2 wrap around.
      uint bigWin = vo.vouchersEarned * 2;

      voucherPoints.text = bigWin.ToString();

      vouchersTextAnim.PlayAnimation( voucherPoints, ( int ) bigWin, ( int ) vo.vouchersEarned, "CoinPling", 100, 0.001f, () =>
      {
        textBounceAnim.SetTrigger( "Bounce" );
      } );
    }

    public void OnVoucherAdClick( object o )
    {

      Debug.Log( IdentityBackend.Instance.HasPVUser );

      // Both a user and some network reachability are needed for the voucher ad. A logged-in
      // player who is offline is sent to the signup popup, just like a logged-out one.
      if( IdentityBackend.Instance.HasPVUser && Application.internetReachability != NetworkReachability.NotReachable )
      {
        voucherAdUI.OnVoucherClicked();
      }
      else
      {
        // Builds the same signup popup as the register action, with its links rerouted into a
        // WebViewPopup.
        var linkAdapter = BackendAdapter.Instance.GetPlatformLinks();
        var signupLinks = linkAdapter.GetSignupLinks();

        signupLinks.OpenURL = url =>
        {
          PopupUtility.OpenPopup( typeof( WebViewPopup ).Name, new WebViewPopupVO { Url = url } );
        };

        var data = new SignupPopupVO
        {
          platformLinks = signupLinks
        };

        PopupUtility.OpenPopup( typeof( SignupPopup ).Name, data );
      }
    }
  }
}
