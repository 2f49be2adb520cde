using System;
using UnityEngine;

/// <summary>
/// An item a mini game's shop sells. A bought item raises "BuyItem" and a chosen one
/// "SelectedItem", each with the item as the payload, for the game's controller to act on.
/// </summary>
[Serializable]
public class IngameShopItemData : ScriptableObject
{
    public string id;
    public Sprite sprite;
    public int price;
    public bool isOwned;

    public virtual Action OnBoughtAction => () =>
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("BuyItem", this);

    public virtual Action OnSelectedAction => () =>
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("SelectedItem", this);
}
