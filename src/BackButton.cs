/*
 * Leaves a minigame scene for the world map and reports the exit. If a game is running, the
 * controller ends it and passes Return as the callback, so the scene change waits for the
 * controller. Otherwise the scene changes at once.
 */
using RalneLia.MiniGameBase;
using RalneLia.Tracking;
using MidaVel;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public void BackButtonClicked()
    {
        GameControllerBase controller = FindObjectOfType<GameControllerBase>();
        // Safe and memory minigames are excluded here, so they leave immediately even while a game
        // is in progress.
        if (controller != null && 
            !(MiniGameController.Instance.CurrentMinigame is SafeGameIdentity) &&
            !(MiniGameController.Instance.CurrentMinigame is MemoryGameIdentity) &&
            controller.GameInProgress)//if we are using a game controller then end the game before leaving
        {
            controller.EndGame(Return);
        }
        else
        {
            if (controller != null)
            {
                controller.defaultMix.TransitionTo(1f);
            }
            Return();
        }

        // The abort event is sent whenever a controller exists, whether or not a game was running.
        if (controller)
        {
            Notifications.Instance.DispatchGameEvent(new MiniGameAborted() { birthday = AccountService.Child.profileData.birthdate, gameIdentity = controller.gameModel.GameData.GameIdentity.name });
        }
    }

    void Return()
    {
        LoadManager.Instance.GetScene("WorldMap");
        Notifications.Instance.Dispatch("GameExited");
    }
}
