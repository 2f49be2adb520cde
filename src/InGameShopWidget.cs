/*
 * Opens the in-game shop popup for the current game. The game model arrives with 'PrepareNewGame'.
 * Shop entries whose id is among the child's bought items are then flagged as owned, and the same
 * shop data is handed to the popup.
 */
using System;
using System.Linq;
using RalneLia.MiniGameBase;
using RalneLia.Popups;
using MidaVel;
using MidaVel.GameTemplate.Gamelogic;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.UI;

public class InGameShopWidget : UIView
{
    [SerializeField]
    private PopupButton button;
    private GameModel<RalneLiaData, DradetoLevel> gameModel;

    public override void OnEnable()
    {
        base.OnEnable();
        Notifications.Instance.Register("PrepareNewGame", PrepareGame);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        Notifications.Instance.Unregister("PrepareNewGame", PrepareGame);
    }

    private void Start() {
        availableActions[button.uiAction] = OnOpenShopClicked;
    }

    private void PrepareGame(object payload) {
        // The payload must be exactly this GameModel type, or the cast throws.
        gameModel = (GameModel<RalneLiaData, DradetoLevel>)payload;

        SetBoughtItems();
    }

    private void SetBoughtItems() {
        string[] boughtItems = AccountService.Child.boughtItems;

        for (int i = 0; i < gameModel.GameData.GameIdentity.ShopData.data.Length; i++)
        {
            // Entries are only ever set to owned here, never cleared, and a null bought list
            // leaves every flag as it was.
            if(boughtItems != null && boughtItems.Contains(gameModel.GameData.GameIdentity.ShopData.data[i].id))
            {
                gameModel.GameData.GameIdentity.ShopData.data[i].isOwned = true;
            }
        }
    }

    void OnOpenShopClicked(object obj) {
        // Needs an earlier 'PrepareNewGame', because gameModel stays null until then.
        PopupMediator.OpenPopup("IngameShopPopup", new IngameShopPopup.IngameShopPopupVO()
        {
            IsPregame = false,
            currentGameName = gameModel.GameData.GameIdentity.SaveDataName,
            shopData = gameModel.GameData.GameIdentity.ShopData
        });
    }
}
