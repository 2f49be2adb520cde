/*
 * Player events that each change one player's stored data through IPlayerEventData when Execute
 * runs, reading values by string key and writing the changed values back with SetPlayerData. Lives
 * events check against the "maxLives" value in the "gameSettings" resource and against the
 * "livesUnlimTill" time compared with GetTime. Events that also implement IBackendEvent build a
 * dictionary with "date", "type" and a nested "data" payload describing the change. A few events
 * carry only fields and leave player data untouched when executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa.Events;
using JalveRa.Interfaces;
using UnityEngine;

namespace JalveRa.Events
{
    /// <summary>
    /// Adds Amount to the "vp" value, and reports it as an "AppAddVP" backend entry with the
    /// positive amount; SpendVoucherPointsPlayerEvent reports the same type with the amount
    /// negated.
    /// </summary>
    public class EarnVoucherPointsPlayerEvent : BaseEvent, IPlayerEvent, IBackendEvent
    {
        public uint Amount;

        public EarnVoucherPointsPlayerEvent()
        {
        }

        public EarnVoucherPointsPlayerEvent(uint amount)
        {
            this.Amount = amount;
        }

        public void Execute(IPlayerEventData data)
        {
            // The stored "vp" must be a boxed int for this unboxing cast, and Amount is cast to
            // int before adding.
            int vp = (int)data.GetPlayerData("vp");
            vp += (int)Amount;
            data.SetPlayerData("vp", vp);
        }

        public Dictionary<string, object> EventData()
        {
            // The payload sent to the backend: the event time under "date", a type tag, and the
            // amount nested under "data".
            return new Dictionary<string, object>
            {
                {"date", GetTime},
                {"type","AppAddVP"},
                {"data", new Dictionary<string, object>
                {
                    {"vp", Amount}
                }}
            };
        }

    }

    public class IncrementValuePlayerEvent : BaseEvent, IPlayerEvent, IBackendEvent
    {
        public string key;
        public int val;
        public IncrementValuePlayerEvent()
        {
        }

        public IncrementValuePlayerEvent(string _key, int _value)
        {
            key = _key;
            val = _value;
        }

        public void Execute(IPlayerEventData data)
        {
            object value = data.GetPlayerData(key);

            // A value stored as long stays long after the increment; anything else is unboxed as
            // int, so the stored type is kept.
            if (value.GetType() == typeof(long))
            {
                long newValue = (long)value + val;
                data.SetPlayerData(key, newValue);
            }
            else
            {
                int newValue = (int)value + val;
                data.SetPlayerData(key, newValue);
            }
        }
        public Dictionary<string, object> EventData()
        {
            return new Dictionary<string, object>
            {
                {"date", GetTime},
                {"type","AdmIncPlayerField"},
                {"data", new Dictionary<string, object>
                {
                    {"key", key},
                    {"value", val}
                }}
            };
        }
    }

    /// <summary>
    /// Carries notification text and sender id only; executing it changes no player data.
    /// </summary>
    public class NotifyUserEvent : BaseEvent, IPlayerEvent
    {
        public string Notification;
        public string SenderFacebookId;

        public NotifyUserEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            // Does nothing.
        }
    }

    public class ReceiveCurrencyEvent : BaseEvent, IPlayerEvent
    {
        public string Category;
        public string Currency;
        public uint Amount;

        public ReceiveCurrencyEvent()
        {
        }

        public ReceiveCurrencyEvent(string category, string currency, uint amount)
        {
            Category = category;
            Currency = currency;
            Amount = amount;
        }

        public void Execute(IPlayerEventData data)
        {
            // With Category "gems" and Currency "red" the key is "gems.red"; a null or empty
            // Category gives just "red".
            string key = string.IsNullOrEmpty(Category) ? Currency : $"{Category}.{Currency}";
            int oldvalue = (int)data.GetPlayerData(key);
            data.SetPlayerData(key, (int)(oldvalue + Amount));
        }
    }

    public class ReceiveDiamondsPlayerEvent : BaseEvent, IPlayerEvent
    {
        public uint Amount;

        public ReceiveDiamondsPlayerEvent()
        {
        }

        public ReceiveDiamondsPlayerEvent(uint amount)
        {
            Amount = amount;
        }

        public void Execute(IPlayerEventData data)
        {
            int diamonds = (int)data.GetPlayerData("diamonds");
            data.SetPlayerData("diamonds", (int)(diamonds + Amount));
        }
    }

    public class ReceiveGiftedLife : BaseEvent, IPlayerEvent
    {
        public ReceiveGiftedLife()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            int lives = (int)data.GetPlayerData("lives");
            // The cap comes from the shared "gameSettings" resource, not from the player's own
            // data.
            int maxLives = (int)data.GetResourceData("gameSettings", "maxLives");

            // Does the user have unlimited lives?
            long endUnlimLives = Convert.ToInt64(data.GetPlayerData("livesUnlimTill"));

            // If we are at max lives, do nothing
            if (lives >= maxLives)
                return;

            // If the user has unlimited lives, do nothing
            if (endUnlimLives > GetTime)
                return;

            // Reached only when lives are below the cap and no unlimited-lives period is still
            // running, so a gift adds exactly one life.
            lives++;
            data.SetPlayerData("lives", lives);
        }
    }

    public class ReceiveLifeEvent : BaseEvent, IPlayerEvent
    {
        public ReceiveLifeEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            int lives = (int)data.GetPlayerData("lives");
            int maxLives = (int)data.GetResourceData("gameSettings", "maxLives");
            
            // Reads the end time through the typed getter with 0 as the default, where
            // ReceiveGiftedLife converts the raw value with Convert.ToInt64.
            long endUnlimLives = data.GetPlayerData<long>("livesUnlimTill", 0);

            // If we have reached the max number of lives, or if we are still sitting unlimited lives,
            // do not increment the numbers.
            if (lives >= maxLives)
                return;

            if (endUnlimLives > GetTime)
                return;

            lives++;
            data.SetPlayerData("lives", lives);
        }
    }

    public class RefillAllLivesEvent : BaseEvent, IPlayerEvent
    {
        public RefillAllLivesEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            int maxLives = (int)data.GetResourceData("gameSettings", "maxLives");
            int lives = (int)data.GetPlayerData("lives");

            // Only raises lives; a count already at or above the cap is left as it is.
            if (lives < maxLives)
            {
                data.SetPlayerData("lives", maxLives);
            }
        }
    }

    /// <summary>
    /// Holds values for the "AppGameReportedData" backend entry; Execute leaves player data
    /// unchanged.
    /// </summary>
    public class ReportInGameDataEvent : BaseEvent, IPlayerEvent, IBackendEvent
    {
        public int vp;
        public int user_id;

        public ReportInGameDataEvent()
        {
        }

        public ReportInGameDataEvent(int _vp, int _user_id)
        {
            vp = _vp;
            user_id = _user_id;
        }

        public void Execute(IPlayerEventData data)
        {
            // Does nothing.
        }

        public Dictionary<string, object> EventData()
        {
            return new Dictionary<string, object>
            {
                {"date", GetTime},
                {"type", "AppGameReportedData"},
                {"data", new Dictionary<string, object>
                {
                    {"vp", vp},
                    {"user_id", user_id}
                }}
            };
        }
    }

    public class SetFTFProgressEvent : BaseEvent, IPlayerEvent
    {
        public int Level;

        public SetFTFProgressEvent(int level)
        {
            Level = level;
        }

        public void Execute(IPlayerEventData data)
        {
            int[] levelsInHubs = (int[])data.GetResourceData("gameSettings", "levelsInHubs");
            int[] unlockedLevels = data.GetPlayerData<int[]>("unlockedLevels", new int[0]);

            int targetHub, targetLevel;
            GetHubAndLevelFromLevel(Level, levelsInHubs, out targetHub, out targetLevel);

            // Grows the array so index targetHub exists; entries after targetHub are kept as they
            // were.
            if (unlockedLevels.Length < targetHub + 1)
                Array.Resize(ref unlockedLevels, targetHub + 1);
            // Every hub before the target is marked fully unlocked with its whole level count from
            // levelsInHubs.
            for (int i = 0; i < targetHub; i++)
                unlockedLevels[i] = levelsInHubs[i];
            unlockedLevels[targetHub] = targetLevel;

            data.SetPlayerData("unlockedLevels", unlockedLevels);
        }

        /// <summary>
        /// Turns a 1-based overall level into a hub index and a 0-based level within that hub. With
        /// levelsInHubs {10, 15, 20} and level 12: it becomes 11, 11 - 10 &gt;= 0 so it drops to 1
        /// and hub becomes 1, then 1 - 15 &lt; 0 stops the loop, giving hub 1, level 1.
        /// </summary>
        private void GetHubAndLevelFromLevel(int levelToUnlock, int[] levelsInHubs, out int targetHub, out int targetLevel)
        {
            // (first subtract 1 because levelToUnlock is 1-indexed)
            --levelToUnlock;

            // Find what hub the target level is in.
            int hub = 0;
            while (levelsInHubs.Length > hub && levelToUnlock - levelsInHubs[hub] >= 0)
            {
                levelToUnlock -= levelsInHubs[hub];
                ++hub;
            }

            targetHub = hub;
            // Caps the level at the hub's size.
            targetLevel = Math.Min(levelToUnlock, levelsInHubs[hub]);
        }
    }

    public class SetGenericPlayerDataEvent : BaseEvent, IPlayerEvent
    {
        /// <summary>
        /// This nested struct, not System.Collections.Generic.KeyValuePair, is what the name means
        /// inside this class.
        /// </summary>
        public struct KeyValuePair
        {
            public string Key;
            public object Value;

            public KeyValuePair(string key, object value)
            {
                Key = key;
                Value = value;
            }
        }

        public KeyValuePair[] DataValues;

        public SetGenericPlayerDataEvent()
        {
        }

        public SetGenericPlayerDataEvent(string key, object value)
        {
            DataValues = new[] { new KeyValuePair { Key = key, Value = value } };
        }

        public SetGenericPlayerDataEvent(IDictionary<string, object> dict)
        {
            // The pairs follow the dictionary's enumeration order.
            DataValues = dict.Select(kvp => new KeyValuePair { Key = kvp.Key, Value = kvp.Value }).ToArray();
        }

        /// <summary>
        /// Stores the key and value appropriately in the players data
        /// </summary>
        public void Execute(IPlayerEventData data)
        {
            // if the data values are null don't do anything.
            if (DataValues == null) 
                return;
            
            // Each pair is written by its own SetPlayerData call, in array order.
            foreach (KeyValuePair kvp in DataValues)
            {
                data.SetPlayerData(kvp.Key, kvp.Value);
            }
        }
    }
}

/// <summary>
/// Declared in the global namespace, outside JalveRa.Events; it holds leaderboard values and
/// Execute changes nothing.
/// </summary>
public class SetLeaderboardInfoEvent : BaseEvent, IPlayerEvent
{
    public int levelId;

    public string facebookId;

    public int score;

    public SetLeaderboardInfoEvent()
    {
    }

    public void Execute(IPlayerEventData data)
    {
        // Does nothing.
    }
}

public class SetMusicPlayerEvent : BaseEvent, IPlayerEvent
{
    public bool playMusic;

    public SetMusicPlayerEvent()
    {

    }

    public void Execute(IPlayerEventData data)
    {
        // Stores the flag under the "music" key; ToggleMusicEvent creates this event.
        data.SetPlayerData("music", playMusic);
    }
}

public class SetSoundPlayerEvent : BaseEvent, IPlayerEvent
{
    public bool playSound;
    public SetSoundPlayerEvent()
    {
    }

    public void Execute(IPlayerEventData data)
    {
        // Stores the flag under the "sound" key; ToggleSoundEvent creates this event.
        data.SetPlayerData("sound", playSound);
    }
}
