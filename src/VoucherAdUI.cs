/*
 * Fills one voucher card with its header sprite, English title, price and an affordability splash,
 * and wires the enter buttons to open a web-view popup for that voucher's id through the
 * notification system.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VoucherAdUI : MonoBehaviour {

    [Header("Object Links")]
    public Image HeaderImage;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Price;
    public List<Button> EnterVoucherButtons;

    [Header("Splash")]
    public GameObject CanAffordSplash;
    public GameObject CantAffordSplash;

    private VoucherData voucher;

    public void SetVoucherData(VoucherData data, Sprite image)
    {
        voucher = data;
        HeaderImage.sprite = image;
        // Uses the English detail entry; if none exists the title is left empty.
        var detail = data.details.Find(v => v.language == "en");
        Title.text = detail != null ? detail.title : string.Empty;
        // N0 formats with group separators and no decimals, e.g. 12500 becomes "12,500" under an
        // English culture.
        Price.text = data.price.ToString("N0");

        // True when the player's vp covers the price; price 1000 with vp 1200 shows
        // CanAffordSplash and hides CantAffordSplash.
        var cantAfford = data.price <= BackendAdapter.Instance.GetPlayer().vp;
        CanAffordSplash.SetActive(cantAfford);
        CantAffordSplash.SetActive(!cantAfford);

        foreach (Button bu in EnterVoucherButtons)
        {
            bu.onClick.AddListener(OnVoucherClicked);
        }
    }

    /// <summary>
    /// Reads the voucher stored by SetVoucherData, so that method must have run before any button
    /// is clicked.
    /// </summary>
    public void OnVoucherClicked()
    {
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("OpenPopup", new MidaVel.PopupMediator.OpenPopupParameters
        {
            PopupName = "WebViewPopup",
            ViewObject = WebViewPopupVO.VoucherUrl(voucher.id)
        });
    }
}
