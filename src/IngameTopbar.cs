/*
 * In-game top bar that exposes its most recently awakened instance statically, toggles between
 * settings and voucher elements, and plays Show and Hide triggers on its animator. While enabled
 * it handles the OpenPopup and ClosedPopup notifications, setting its canvas sorting order to 0
 * when either names one of three popups. Awake fetches the Canvas and Animator these members use,
 * so it must run first.
 */
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(Animator))]
public class IngameTopbar : MonoBehaviour {

    private static IngameTopbar instance;
    public static IngameTopbar Instance
    {
        get
        {
            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    public Transform coin;
    public Transform voucherCoin;

    [SerializeField]
    private GameObject settings;

    [SerializeField]
    private GameObject voucherPoints;

    protected Canvas canvas;

    [HideInInspector]
    public Animator animator;
    /// <summary>
    /// The two objects are shown exclusively: true shows voucher points and hides settings, false
    /// the reverse.
    /// </summary>
    public virtual void SetVouchersVisible(bool visible)
    {
        voucherPoints.SetActive(visible);
        settings.SetActive(!visible);
    }

    public virtual void SetProgressVisible(bool visible)
    {
        
    }

    protected virtual void Awake()
    {
        canvas = GetComponent<Canvas>();
        animator = GetComponent<Animator>();

        instance = this;
    }

    protected virtual void OnDestroy()
    {
        // Clears the static reference only when it still points here, so a newer top bar that
        // already registered stays in place.
        if (instance == this)
        {
            instance = null;
        }
    }

    protected virtual void OnEnable()
    {
        Notifications.Instance.Register("OpenPopup", OpenPopup);
        Notifications.Instance.Register("ClosedPopup", ClosedPopup);
    }

    protected virtual void OnDisable()
    {
        Notifications.Instance.Unregister("OpenPopup", OpenPopup);
        Notifications.Instance.Unregister("ClosedPopup", ClosedPopup);
    }

    protected virtual void OpenPopup(object payload)
    {
        // Payloads of any other type are ignored.
        if (payload is OpenPopupParameters)
        {
            switch (((OpenPopupParameters)payload).PopupName)
            {
				case "MelririxAdsPopup":
				case "WebViewPopup":
				case "IAPPurchasePopup":
					canvas.sortingOrder = 0;
					break;
            }
        }
    }

    protected virtual void ClosedPopup(object payload)
    {
        if (payload is ClosePopupParameters)
        {
            switch (((ClosePopupParameters)payload).PopupName)
            {
                case "MelririxAdsPopup":
                case "WebViewPopup":
                case "IAPPurchasePopup":
                    canvas.sortingOrder = 0;
                    break;
            }
        }
    }

    public void Hide()
    {
        // Enabling first lets a disabled animator process the trigger.
        animator.enabled = true;
        animator.SetTrigger("Hide");
    }

    public void Show()
    {
        animator.enabled = true;
        animator.SetTrigger("Show");
    }
}
