/*
 * Decides after each game whether the player earns a key, and keeps each game's play record on the
 * account up to date. BeginGame runs on "BeginPlayNewGame" and stores the game model and its key
 * data in static fields; EndGame runs on "GameEnded" and clears the key data. CheckForKeyEarned is
 * static and reads those fields, so it has to run between those two notifications. Unless all
 * safes are already reached, the first play of a game always earns a key. After that, the chance
 * comes from a curve over the number of plays without a key.
 */
using System.Linq;
using RalneLia.MiniGameBase;
using MidaVel.GameTemplate.Gamelogic;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class KeyGenerator : MonoBehaviour
{
    private static KeyGeneratorData keyData;
    
    private float gameStartTimestamp;
    /// <summary>
    /// Reset to false at each game start and set to true only by CheckForKeyEarned; readers see the
    /// result of the latest check.
    /// </summary>
    private static bool keyEarnedLastGame = false;

    public static bool KeyEarnedLastGame => keyEarnedLastGame;

    private static GameModel<RalneLiaData, DradetoLevel> gameModel;
    
    private void OnEnable()
    {
        DontDestroyOnLoad (gameObject);
        Notifications.Instance.Register ("BeginPlayNewGame", BeginGame);
        Notifications.Instance.Register ("GameEnded", EndGame);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister ("BeginPlayNewGame", BeginGame);
        Notifications.Instance.Unregister ("GameEnded", EndGame);
    }

    private void BeginGame(object payload)
    {
        keyEarnedLastGame = false;
        gameStartTimestamp = Time.time;
        // The payload must be a GameModel<RalneLiaData, DradetoLevel>; the 'as' cast gives null
        // for any other type, and the next line then dereferences it.
        gameModel = payload as GameModel<RalneLiaData, DradetoLevel>;
        keyData = gameModel.GameData.GameIdentity.KeyData;
    }
    
    private void EndGame(object payload)
    {
        keyData = null;
    }

    public static void CheckForKeyEarned()
    {
        var settings = BackendAdapter.Instance.GetGameSettings();
        var gameName = gameModel.GameData.GameIdentity.SaveDataName;
        
        LevelPlayCount gameProgress = AccountService.Child.levelPlayCount.FirstOrDefault(level => level.gameName == gameName);
        // Precedence makes this safesOpened + (keys / keysPerSafe) with integer division. For
        // example, 2 safes opened and 7 keys at 3 keys per safe give 2 + 2 = 4, which returns
        // early if safeProgression has 4 entries.
        int currentKeys = AccountService.Child.safesOpened + AccountService.Child.keys / settings.keysPerSafe;
        
        //if all safes opened, don't bother
        if (currentKeys >= settings.safeProgression.Length)
        {
            return;
        }

        // No record, or a record with an empty name, counts as a first play: a new record is
        // created with the no-key counter at 0 and a key is granted.
        if (gameProgress == null || string.IsNullOrEmpty(gameProgress.gameName))
        {
            gameProgress = new LevelPlayCount()
            {
                gameName = gameName,
                hasPlayed = true,
                timesPlayedWithoutKey = 0,
            };

            Notifications.Instance.DispatchGameEvent(new LevelsPlayedChangeEvent
            {
                childId = AccountService.Child.guid,
                levelsPlayedUpdate = gameProgress,
            });
            
            Debug.Log($"First time playing {gameName}, earning a key");
            keyEarnedLastGame = true;
        }
        else if (!gameProgress.hasPlayed)
        {
            gameProgress.hasPlayed = true;

            Notifications.Instance.DispatchGameEvent(new LevelsPlayedChangeEvent
            {
                childId = AccountService.Child.guid,
                levelsPlayedUpdate = gameProgress,
            });
            
            Debug.Log($"First time playing {gameName}, earning a key");
            keyEarnedLastGame = true;
        }
        else
        {
            // The chance is read from the curve at the current miss count. With the default curve
            // it stays 0 through 9 misses and reaches 1 at 20.
            var spawnChance = keyData.spawnChanceOverGames.Evaluate(gameProgress.timesPlayedWithoutKey);
            
            Debug.Log($"Haven't spawned a key for {gameProgress.timesPlayedWithoutKey} games, chance to spawn: {spawnChance * 100f}%");

            // Because the comparison is inclusive, a chance of 1 always passes.
            if (Random.value <= spawnChance)
            {
                gameProgress.timesPlayedWithoutKey = 0;

                Notifications.Instance.DispatchGameEvent(new LevelsPlayedChangeEvent
                {
                    childId = AccountService.Child.guid,
                    levelsPlayedUpdate = gameProgress,
                });
                
                keyEarnedLastGame = true;
            }
            else
            {
                // A miss raises the counter, so the next evaluation reads further along the curve.
                gameProgress.timesPlayedWithoutKey++;

                Notifications.Instance.DispatchGameEvent(new LevelsPlayedChangeEvent
                {
                    childId = AccountService.Child.guid,
                    levelsPlayedUpdate = gameProgress,
                });
            }
        }

        // Each of the three earning paths ends here, so KeyEarnedEvent is sent once per successful
        // check.
        if (keyEarnedLastGame)
        {
            Debug.Log("Earned a key! Congrats!");
            Notifications.Instance.DispatchGameEvent(new KeyEarnedEvent
            {
                childId = AccountService.Child.guid,
            });
        }
    }
}
