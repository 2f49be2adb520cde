/*
 * Shows the player's point total in a label and keeps it current from "PlayerDataUpdated"
 * notifications. The label is set directly the first time and animates as a count-up on later
 * changes. A "Lock VP Count" notification pauses updates: while locked, the latest player is
 * stored and then applied when the lock is released. Clicking the button opens the voucher popup
 * for users who have an account and the signup popup for users who don't. OnEnable also toggles
 * the label's parent for one frame to force a layout rebuild.
 */
using System.Collections;
using System.Globalization;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.SignupWizard_2_0;
using MidaVel.PopupMediator;
using JalveRa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VoucherPointsWidget : MonoBehaviour
{
    private bool lockCounting = false;
    /// <summary>
    /// Holds only the most recent player received while counting was locked.
    /// </summary>
    private Player queuedPlayer = null;
    [SerializeField] private TextMeshProUGUI vp;
    [SerializeField] private Button button;
    [SerializeField] private TextAnimation textAnimation;
    [SerializeField] private Animator animator;

    void OnEnable()
    {
        Notifications.Instance.Register("Lock VP Count", LockCounting);
        Notifications.Instance.Register("PlayerDataUpdated",OnPlayerUpdated);
        // Applies the current player right away so the label is correct before any notification
        // arrives.
        OnPlayerUpdated(BackendAdapter.Instance.GetPlayer());

        if(button)
        {
            button.onClick.AddListener(OnButtonClick);
        }

        StartCoroutine(FixLayout());
    }

    /// <summary>
    /// Deactivates the label's parent for one frame, then reactivates it and rebuilds its layout
    /// immediately using the current text.
    /// </summary>
    private IEnumerator FixLayout()
    {
        vp.transform.parent.gameObject.SetActive(false);
        yield return null;
        vp.transform.parent.gameObject.SetActive(true);
        LayoutRebuilder.MarkLayoutForRebuild(vp.transform.parent.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(vp.transform.parent.GetComponent<RectTransform>());
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("Lock VP Count", LockCounting);
        Notifications.Instance.Unregister("PlayerDataUpdated",OnPlayerUpdated);
        if(button)
        {
            button.onClick.RemoveListener(OnButtonClick);
        }
    }

    private void OnButtonClick()
    {
        Notifications.Instance.Dispatch("Play Button Sound");

        if(IdentityBackend.Instance.HasPVUser)
        {
            Notifications.Instance.Dispatch("OpenPopup", new OpenPopupParameters {
                PopupName = "VoucherPopup",
                ViewObject = new VoucherPopupVO {
                    Player = BackendAdapter.Instance.GetPlayer()
                }
            });
        }
        else
        {
            var links = BackendAdapter.Instance.GetPlatformLinks().GetSignupLinks();
            // Sends signup links into the WebViewPopup with the requested URL.
            links.OpenURL = (string s) => {
                PopupUtility.OpenPopup("WebViewPopup", new WebViewPopupVO{
                    Url = s
                });
            };
            var selectLanguageData = new SignupPopup.SignupPopupVO
            {
                platformLinks = links
            };
            PopupUtility.OpenPopup("SignupPopup", selectLanguageData);
        }
    }
    private void LockCounting(object payload)
    {
        // Payloads that are not bool are ignored, and unlocking replays the queued player.
        if(payload is bool)
        {
            lockCounting = (bool)payload;
            if(!lockCounting && queuedPlayer != null)
            {
                OnPlayerUpdated(queuedPlayer);
                queuedPlayer = null;
            }
        }
    }
    private void OnPlayerUpdated(object payload)
    {
        if(IdentityBackend.Instance.HasPVUser)
        {
            var player = payload as Player;
            // While locked, the update is only stored and the label is left unchanged.
            if(lockCounting)
            {
                queuedPlayer = player;
                return;
            }
            var culture = new CultureInfo("da-DK");
            // Placeholder text is replaced without animation. Otherwise the current text is parsed
            // as the starting value after removing the da-DK group separator, so "12.345" becomes
            // 12345.
            if(this.vp.text == "0" || this.vp.text == "LOG IND")
                this.vp.text = player.vp.ToString("N0",culture);
            else
                CountUpDelayed(player.vp, int.Parse(this.vp.text.Replace($"{culture.NumberFormat.NumberGroupSeparator}",string.Empty)));
        }
        else
        {
            this.vp.text = "LOG IND";
        }
    }

    void CountUpDelayed(int vp, int start = 0)
    {
        // Equal values need no animation.
        if(vp == start)
            return;
        if (textAnimation == null)
            textAnimation = GetComponentInChildren<TextAnimation>();
        // Without a TextAnimation, the label is set with plain ToString, so it shows no digit
        // grouping.
        if (textAnimation == null)
            this.vp.text = vp.ToString();
        else
        {
            // The topbar animator is turned off while counting and turned back on in the
            // completion callback.
            if(IngameTopbar.Instance != null)
                IngameTopbar.Instance.animator.enabled = false;
            // (vp - start) / 100 is integer division, so counting from 250 to 1500 passes 12.
            textAnimation.PlayAnimation(this.vp, vp, start, "CoinPling", (vp-start)/100, 0.001f, () =>
            {
                if(IngameTopbar.Instance != null)
                    IngameTopbar.Instance.animator.enabled = true;
            }, true);
        }
    }
}
