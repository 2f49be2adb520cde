/*
 * Base for minigame controllers, moving a game through shop, mode choice, play and end by
 * notifications. PrepareGameController supplies the identity and PrepareNewGame the game model,
 * and both must arrive before the shop, start and end paths, which read them. ReloadGame opens the
 * pregame shop when there is shop data. Closing the shop leads to the mode popup or straight to
 * BeginGame, and BeginGame announces BeginPlayNewGame so the bun counter starts. EndGame announces
 * GameEnded, then shows a reward or key popup or restarts, and the RestartGame notification comes
 * back to ReloadGame, so each round loops through the same path.
 */
using System.Linq;
using System;
using MidaVel.PopupMediator;
using MidaVel.GameTemplate.Gamelogic;
using UnityEngine;
using MidaVel.Plugin.Backend;
using RalneLia.Tracking;
using RalneLia.Popups;
using UnityEngine.Audio;

public abstract class GameControllerBase : MonoBehaviour
{
    [HideInInspector]
	public GameModel<RalneLia.MiniGameBase.RalneLiaData, RalneLia.MiniGameBase.DradetoLevel> gameModel;

    [SerializeField]
	protected SoundEvent introductionVO;

    private float mixTransitionTime = 1f;
    public AudioMixerSnapshot defaultMix;
    public AudioMixerSnapshot endgameMix;
    protected MiniGameIdentity identity;

    bool playIntro;

    [HideInInspector]
    public bool GameInProgress;

    /// <summary>
    /// Subclasses override these to hand callbacks to the mode popup and the shop; the base gives
    /// none.
    /// </summary>
    protected virtual Action ModeSelectAction { get { return null; } }
    protected virtual Action ShopOpenedAction { get { return null; } }

    protected virtual void OnEnable()
    {
        Notifications.Instance.Register("PrepareGameController", OnPrepareController);
        Notifications.Instance.Register("PrepareNewGame", OnPrepareNewGame);
        Notifications.Instance.Register("GameModePopupClosed", OnGameModePopupClosed);
        Notifications.Instance.Register("ShopClosedAfterPlayeClicked", OnShopClosed);
        Notifications.Instance.Register("SelectedItem", ShopItemSelected);
        Notifications.Instance.Register("RestartGame", ReloadGame);
        Notifications.Instance.Register("Bun data changed", BunDataChanged);
    }

    protected virtual void OnDisable()
    {
        Notifications.Instance.Unregister("PrepareGameController", OnPrepareController);
        Notifications.Instance.Unregister("PrepareNewGame", OnPrepareNewGame);
        Notifications.Instance.Unregister("GameModePopupClosed", OnGameModePopupClosed);
        Notifications.Instance.Unregister("ShopClosedAfterPlayeClicked", OnShopClosed);
        Notifications.Instance.Unregister("SelectedItem", ShopItemSelected);
        Notifications.Instance.Unregister("RestartGame", ReloadGame);
        Notifications.Instance.Unregister("Bun data changed", BunDataChanged);
    }
   
    protected void OnPrepareController(object payload)
    {
        var data = payload as MiniGameIdentity;
        // Payloads of other types are ignored and keep the earlier identity.
        if (data != null)
        {
            identity = data;
        }
    }

    protected virtual void ShopItemSelected(object payload)
    {
        if (payload is IngameShopItemData)
        {
            IngameShopItemData itemData = payload as IngameShopItemData;
            var selectedItems = AccountService.Child.selectedItems;
            // One selected item is kept per game, keyed by its save data name, and the whole
            // dictionary is then sent with the event.
            if (selectedItems.ContainsKey(identity.SaveDataName))
            {
                selectedItems[identity.SaveDataName] = itemData.id;
            }
            else
            {
                selectedItems.Add(identity.SaveDataName, itemData.id);
            }
            Notifications.Instance.DispatchGameEvent(new SetSelectedItemsEvent { childId = AccountService.Child.guid, selectedItems = selectedItems });
        }
    }

    protected virtual void OnPrepareNewGame(object payload)
    {
        // This is a direct cast, so a payload of another type throws InvalidCastException instead
        // of leaving the model null.
        gameModel = (GameModel<RalneLia.MiniGameBase.RalneLiaData, RalneLia.MiniGameBase.DradetoLevel>)payload;
        Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget
        {
            animateCount = false,
            getCount = () => AccountService.Child.buns
        });
        ReloadGame();
    }

    void BunDataChanged (object payload)
    {
        // Writing into the identity means the next BeginPlayNewGame hands BunGenerator the new
        // data. It needs gameModel from PrepareNewGame first.
        gameModel.GameData.GameIdentity.BunData = payload as BunGeneratorData;
    }

    void ReloadGame (object payload = null)
    {
        if (defaultMix != null)
        {
            defaultMix.TransitionTo(mixTransitionTime);
        }
        // With no shop data, nothing on this path starts the game, so BeginGame needs another
        // caller.
        if (gameModel.GameData.GameIdentity.ShopData != null)
        {
            ShowShop();
        }
    }

    private void OnGameModePopupClosed(object payload)
    {
        BeginGame();
    }

    void ShowShop()
    {
        if (gameModel.GameData.GameIdentity.ShopData.data != null)
        {
            string popupName = identity.hasCustomShop ? identity.shopPopupName : "IngameShopPopup";
            // The shop opened action is passed only to players who have not completed this game's
            // tutorial.
            playIntro = !AccountService.Child.completedTutorials.Contains(identity.name);
            PopupMediator.OpenPopup(popupName, new IngameShopPopup.IngameShopPopupVO
            {
                IsPregame = true,
                currentGameName = gameModel.GameData.GameIdentity.SaveDataName,
                shopData = gameModel.GameData.GameIdentity.ShopData,
				ShopOpenedAction = playIntro ? ShopOpenedAction : null
            });
        }
    }

    void OnShopClosed(object payload)
    {
        if (gameModel.GameData.GameIdentity.gameMode.HasModes)
        {
            PopupMediator.OpenPopup("MiniGameModePopup", new MiniGameModePopupPopupVO
            {
                identity = gameModel.GameData.GameIdentity,
                ShowCompleteAction = ModeSelectAction
            });
        }
        else
        {
            BeginGame();
        }
    }

    public virtual void BeginGame()
    {
        Notifications.Instance.DispatchGameEvent(new MiniGameStarted { birthday = AccountService.Child.profileData.birthdate, gameIdentity = identity.name });
        // BunGenerator listens for this to reset its count and start its timer.
        Notifications.Instance.Dispatch("BeginPlayNewGame", gameModel);

        string gameName = identity.name;
        // The intro plays, and tutorial completion is reported, only while the game's name is
        // absent from completedTutorials.
        playIntro = !AccountService.Child.completedTutorials.Contains(gameName);
        if (playIntro)
        {
            if (introductionVO != null)
            {
                introductionVO.Post();
            }
            Notifications.Instance.DispatchGameEvent(new TutorialCompletionEvent { childId = AccountService.Child.guid, MinigameTitle = gameName });
        }
        GameInProgress = true;
    }

    public virtual void EndGame(Action overriddenCloseCallback = null, bool endedPrematurely = false, Action popupOpenedAction = null)
    {
		Notifications.Instance.DispatchGameEvent(new MiniGameCompleted { birthday = AccountService.Child.profileData.birthdate, gameIdentity = identity.name });

        GameInProgress = false;
        if (endgameMix != null)
        {
            endgameMix.TransitionTo(mixTransitionTime);
        }

        // This runs before KeyEarnedLastGame is read below.
        KeyGenerator.CheckForKeyEarned();

        // GameEnded stops BunGenerator's coroutine, so the bun total read next no longer changes.
        Notifications.Instance.Dispatch("GameEnded", endedPrematurely);

        MiniGameScoreWidget score = FindObjectOfType<MiniGameScoreWidget>();
        // The null check short-circuits, so score is dereferenced only when a widget exists.
        bool isNewHighscore = score != null && score.IsHighscoreBeaten();

        // The order of precedence is: earned buns open the reward popup, else a caller's callback
        // runs, else an earned key opens its popup, else the game restarts. With 0 buns, a
        // callback and a key, only the callback runs here.
        if (BunGenerator.BunsEarnedLastGame > 0)
        {
            PopupMediator.OpenPopup("BunRewardPopup", new BunRewardVO
            {
                rewardLocationName = gameModel.GameData.GameIdentity.name,
                Buns = BunGenerator.BunsEarnedLastGame,
                NewHighscore = isNewHighscore ? score.GetHighscore().ToString() : null,
                // The popup opens the key popup after its close callback; a caller's callback leaves the scene, which
                // would take the key popup with it, so a game that earned a key restarts under the key popup instead.
                CloseCallback = overriddenCloseCallback != null && !KeyGenerator.KeyEarnedLastGame ? overriddenCloseCallback : RestartGame,
                PrematureEnd = endedPrematurely,
                OpenedAction = popupOpenedAction
            });
        }
        else if (overriddenCloseCallback != null)
        {
            overriddenCloseCallback();
        }
        else if (KeyGenerator.KeyEarnedLastGame)
        {
            PopupUtility.OpenPopup("NewKeyPopup");
        }
        else
        {
            RestartGame();
        }
    }

    protected virtual void RestartGame()
    {
        // This class also listens for RestartGame, so the notification leads back into ReloadGame.
        Notifications.Instance.Dispatch("RestartGame", null);
    }

    void OnDestroy()
    {
        // Restores the default mix when the controller goes away.
        if (defaultMix != null)
        {
            defaultMix.TransitionTo(mixTransitionTime);
        }
    }
}
