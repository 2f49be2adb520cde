/*
 * Shows the player's vp balance, counting up over a fixed 3 seconds into a cleared label, then
 * bounces it. Awake maps the account and voucher shop buttons to OpenPopup notifications for a
 * WebViewPopup built by the matching WebViewPopupVO factory. The link button opens melririxLink
 * outside the app. Close is wired only when a close button is assigned.
 */
using UnityEngine;
using TMPro;
using MidaVel.Plugin.Backend;

namespace MidaVel.PopupMediator
{
  public class VoucherPopup : Popup<VoucherPopupVO>
  {
    [SerializeField] private PopupButton accountButton;
    [SerializeField] private PopupButton vouchersButton;
    [SerializeField] private PopupButton closeButton;
    [SerializeField] private PopupButton melririxLinkButton;

    [SerializeField] private TextAnimation textAnimation;

    [SerializeField] private string melririxLink;

    [SerializeField] private Animator Bounce;
    /// <summary>
    /// The trigger name is hashed once per instance, so SetTrigger can use the int overload.
    /// </summary>
    readonly int BOUNCE_TRIGGER = Animator.StringToHash("Bounce");

    [SerializeField] private TextMeshProUGUI uGUI;

    public override void Show(VoucherPopupVO viewObject)
    {
      base.Show(viewObject);

      // Cleared first so the label shows nothing until the animation writes its first value.
      uGUI.text = string.Empty;
      // Animates from 0 to the player's vp over 3 seconds. The lambda runs at the end and fires
      // the bounce trigger.
      textAnimation.PlayAnimationFixedTime(3f, uGUI, viewObject.Player.vp, 0, null, 0, 0f, () =>
      {
        Bounce.SetTrigger(BOUNCE_TRIGGER);
      });
    }

    public override void Awake()
    {
      base.Awake();

      availableActions[accountButton.uiAction] = o => { Notifications.Instance.Dispatch(Notifications.OpenPopup, new OpenPopupParameters { PopupName = nameof(WebViewPopup), ViewObject = WebViewPopupVO.MyAccountUrl() }); };
      availableActions[vouchersButton.uiAction] = o => { Notifications.Instance.Dispatch(Notifications.OpenPopup, new OpenPopupParameters { PopupName = nameof(WebViewPopup), ViewObject = WebViewPopupVO.VoucherShopUrl() }); };
      availableActions[melririxLinkButton.uiAction] = o => { Application.OpenURL(melririxLink); };

      // The close button is optional. Without it, no close action is registered for this popup.
      if (closeButton != null)
      {
        availableActions[ closeButton.uiAction ] = Close;
      }
    }

    /// <summary>
    /// Adapts OnCloseClick to the action signature, which passes a payload that is ignored.
    /// </summary>
    private void Close( object payload )
    {
      OnCloseClick();
    }
  }
}
