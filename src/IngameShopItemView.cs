using System;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item on the shop's shelves: its picture, and its price until it is owned. Tapping an owned
/// item selects it for the game; tapping another opens the purchase confirmation for it.
/// </summary>
[RequireComponent(typeof(PopupButton))]
public class IngameShopItemView : MonoBehaviour
{
    [SerializeField]
    private PopupButton button;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI priceLabel;

    [SerializeField]
    private GameObject selectedMarker;

    private IngameShopItemData data;

    private void OnEnable()
    {
        Notifications.Instance.Register("SelectedItem", OnItemSelected);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("SelectedItem", OnItemSelected);
    }

    /// <summary>
    /// The button's action is named after the item, so each item of the popup has its own entry
    /// in the popup's actions.
    /// </summary>
    public void SetContent(IngameShopItemData data, Dictionary<string, Action<object>> availableActions)
    {
        this.data = data;
        name = data.id;
        icon.sprite = data.sprite;
        priceLabel.text = data.isOwned ? string.Empty : data.price.ToString();

        button.overrideUIAction = true;
        button.customUIAction = "shopItem_" + data.id;
        availableActions[button.uiAction] = (_) => OnClicked();
    }

    public void Select()
    {
        selectedMarker.SetActive(true);
    }

    public void Deselect()
    {
        selectedMarker.SetActive(false);
    }

    private void OnClicked()
    {
        if (data.isOwned)
        {
            data.OnSelectedAction();
        }
        else
        {
            PopupMediator.OpenPopup("PrePurchaseConfirmationPopup", new PrePurchaseConfirmationVO { data = data });
        }
    }

    /// <summary>
    /// Whichever item was chosen, this one shows whether it is the selection; a bought item also
    /// loses its price.
    /// </summary>
    private void OnItemSelected(object payload)
    {
        if (data == null)
        {
            return;
        }
        priceLabel.text = data.isOwned ? string.Empty : data.price.ToString();
        if (payload as IngameShopItemData == data)
        {
            Select();
        }
        else
        {
            Deselect();
        }
    }
}
