/*
 * Shop item asset that carries a tower theme and announces its purchase or selection through
 * notifications, passing itself as payload; TowerBase reads the theme from SelectedItem.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Minigames/Tower Building Game/Shop Item Data")]

public class TowerBuildingShopItemData : IngameShopItemData
{
    [SerializeField] public RalneLia.TowerBuildingGame.Decoration.Themes Theme;
    
    public override Action OnBoughtAction => () =>
    {
        Debug.Log(Theme + " item bought");
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("BuyItem", this);
    };


    public override Action OnSelectedAction => () =>
    {
        Debug.Log(Theme + " item selected");
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("SelectedItem", this);
    };
}
