using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.LitJson;
using JalveRa.Interfaces;
using UnityEngine;

namespace JalveRa.Events
{
    /// <summary>
    /// Replaces the timer only once its stored time is earlier than GetTime; a missing timer reads
    /// as 0 and is always set.
    /// </summary>
    public class SetTimerEvent : BaseEvent, IPlayerEvent
    {
        public string Name;
        public long Value;
        public SetTimerEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            long currentValue = data.GetPlayerData<long>(Name, 0);
            // Only set it if the current timer has already passed.
            if (currentValue < GetTime)
            {
                Debug.Log($"Set the timer {Name}. {currentValue} => {Value}");
                data.SetPlayerData(Name, Value);
            }
        }

    }

    /// <summary>
    /// Sets or extends livesUnlimTill; EndPeriod always throws before any player data is read.
    /// </summary>
    public class SetUnlimitedLivesPeriodEvent : BaseEvent, IPlayerEvent
    {
        public UnlimitedLivesMethod method;
        public long secondsUntil;
        
        public SetUnlimitedLivesPeriodEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            if (method == UnlimitedLivesMethod.EndPeriod)
            {
                throw new LogicException("Ending the unlimited life period is unsupported in production");
            }

            long nextTime = 0;
            long lastEndTime = Convert.ToInt64(data.GetPlayerData("livesUnlimTill"));

            // Make some changes in the data if forever is toggled
            if (method == UnlimitedLivesMethod.SetForever)
            {
                // long.MaxValue makes checks such as livesUnlimTill > GetTime hold for any later
                // time.
                nextTime = long.MaxValue;
                data.SetPlayerData("ownUnlimitedLives", true);
            }
            // Otherwise, we could have a current running timer that we want to extend, or we should start a new timer
            else
            {
                // If old time is larger than the current time, we want to extend from their current end time
                if (lastEndTime > GetTime)
                    nextTime = secondsUntil > long.MaxValue - lastEndTime ? long.MaxValue : lastEndTime + secondsUntil;
                // If not, we reset the timer
                else
                    nextTime = GetTime + secondsUntil;
            }
            // nextTime never wraps: an extension larger than long.MaxValue - lastEndTime is
            // clamped to long.MaxValue.
            data.SetPlayerData("livesUnlimTill", nextTime);
        }

        public enum UnlimitedLivesMethod
        {
            /// <summary>
            /// Numbering starts at 1, so a default 0 from a missing field matches no member and
            /// Execute treats it like SetPeriod.
            /// </summary>
            SetPeriod = 1,
            EndPeriod,
            SetForever
        }
    }

    /// <summary>
    /// Sets a field locally and reports the same key and JSON value to the backend as
    /// AdmSetPlayerField.
    /// </summary>
    public class SetValuePlayerEvent : BaseEvent, IPlayerEvent, IBackendEvent
    {
        public string key;
        public JsonData val;

        public SetValuePlayerEvent()
        {
        }

        /// <summary>
        /// Create a SetValuePlayerEvent
        /// </summary>
        /// <param name="_key">The key to set, supports paths</param>
        /// <param name="_value">The JSON representation of the value to set</param>
        public SetValuePlayerEvent(string _key, string _value)
        {
            key = _key;
            // _value must be JSON text; it is parsed once here and stored as JsonData.
            val = JsonMapper.ToObject(_value);
            
        }

        public void Execute(IPlayerEventData data)
        {
            data.SetPlayerData(key, val);
        }
        public Dictionary<string, object> EventData()
        {
            return new Dictionary<string, object>
            {
                {"date", GetTime},
                {"type", "AdmSetPlayerField"},
                {"data", new Dictionary<string, object>
                {
                    {"key", key},
                    {"value", val}
                }}
            };
        }
    }

    /// <summary>
    /// Subtracts from a currency; the key is built the same way as in ReceiveCurrencyEvent.
    /// </summary>
    public class SpendCurrencyEvent : BaseEvent, IPlayerEvent
    {
        public string CurrencyCategory;
        public string Currency;
        public uint Amount;

        public SpendCurrencyEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            string key = string.IsNullOrEmpty(CurrencyCategory) ? Currency : $"{CurrencyCategory}.{Currency}";
            int oldvalue = data.GetPlayerData<int>(key, 0);
            // int minus uint is computed as a long: 3 - 5 gives -2, stored as 0. This write
            // happens before the check below, so the clamped value is already stored when it
            // throws.
            data.SetPlayerData(key, Math.Max(0, (int)(oldvalue - Amount)));

            // To avoid the game breaking with parse error on low amounts, throw an exception here. Parsing should throw on negatives.
            if (oldvalue < Amount)
            {
                throw new LogicException("The player has spent currency that he does not have. There must be a logic error in a game event somewhere.");
            }
        }
    }

    public class SpendDiamondsPlayerEvent : BaseEvent, IPlayerEvent
    {
        public uint Amount;

        public SpendDiamondsPlayerEvent(uint amount)
        {
            Amount = amount;
        }

        public void Execute(IPlayerEventData data)
        {
            int diamonds = (int)data.GetPlayerData("diamonds");
            // diamonds - Amount is a long, so 3 - 5 gives -2 and stores 0; overspending is logged,
            // not thrown.
            long newvalue = Math.Max(0, diamonds - Amount);
            if (Amount > diamonds)
            {
                Debug.LogError("We have spent more diamonds than we have. Check if this is a bug.");
            }
            data.SetPlayerData("diamonds", (int)newvalue);
        }
    }

    /// <summary>
    /// Spends one life unless livesUnlimTill is at or after GetTime.
    /// </summary>
    public class SpendLifeEvent : BaseEvent, IPlayerEvent
    {
        public SpendLifeEvent()
        {
        }

        public void Execute(IPlayerEventData data)
        {
            int lives = (int)data.GetPlayerData("lives");

            if (lives == 0)
            {
                // Bumping 0 to 1 makes the decrement below store 0, never -1.
                lives = 1;
                Debug.LogError($"The user has no lives to spend. Lifetimer : {data.GetPlayerData<long>("lifeTimer", 0)}, Time {GetTime}.");
            }

            long endUnlimLives = data.GetPlayerData<long>("livesUnlimTill", 0);


            // If the user has unlimited lives, dont spend lives, or set the lifetimer
            if (endUnlimLives < GetTime)
            {
                int maxLives = (int)data.GetResourceData("gameSettings", "maxLives");

                long lifeTimer = data.GetPlayerData<long>("lifeTimer", 0);
                // Equality test: a count above maxLives is handled like one below it, so the timer
                // is set only if it is 0.
                bool wasMax = (lives == maxLives);

                if (wasMax)
                {
                    // If we are about to become non-max, then add the lifeTimer
                    data.SetPlayerData("lifeTimer", GetTime);
                }
                else if (lifeTimer == 0)
                {
                    // If we were not max lives, we should have set the life timer the first time we lost a life.
                    Debug.Log("The life timer was 0, but it should have been set the first time we lost a life.");
                    data.SetPlayerData("lifeTimer", GetTime);
                }

                lives--;
                data.SetPlayerData("lives", lives);
            }
            
        }
    }

    /// <summary>
    /// Execute is an explicit interface implementation, reachable only through IPlayerEvent.
    /// </summary>
    public class SpendVoucherPointsPlayerEvent : BaseEvent, IPlayerEvent, IBackendEvent
    {
        public uint Amount;

        public SpendVoucherPointsPlayerEvent()
        {
        }

        public SpendVoucherPointsPlayerEvent(uint amount)
        {
            this.Amount = amount;
        }

        void IPlayerEvent.Execute(IPlayerEventData data)
        {
            int vp = (int)data.GetPlayerData("vp");
            // No clamp: vp may go negative here, with only a warning.
            int newValue = vp - (int)Amount;
            if (Amount > vp)
                Debug.LogWarning("We have spent more VP than we have. Check if this is a bug.");
            data.SetPlayerData("vp", newValue);
        }

        public Dictionary<string, object> EventData()
        {
            // -Amount on a uint yields a long, so 5 is sent as -5 under the same AppAddVP type
            // used for earning.
            return new Dictionary<string, object>
            {
                {"date", GetTime},
                {"type","AppAddVP"},
                {"data", new Dictionary<string, object>
                {
                    {"vp", -Amount}
                }}
            };
        }
    }

    /// <summary>
    /// Local shape of one challengeProgress entry; only stars is written here.
    /// </summary>
    public class LevelProgressDataLocal
    {
        public int stars;
    }

    /// <summary>
    /// Add dummy data such that all challenge levels up to the selected level are unlocked with 2 stars each.
    /// </summary>
    public class UnlockChallengesPlayerEvent : BaseEvent, IPlayerEvent
    {
        public int unlockTo;

        // If we want to change the amount of levels or stars we can set them here.
        public int levelsPerPyramid = 15;
        public int starsToReceive = 2;

        public UnlockChallengesPlayerEvent()
        {
        }


        /// <summary>
        /// pyramidCount rounds up: unlockTo 20 with 15 per pyramid gives 2. With unlockTo 0 nothing
        /// is added, but the list is still saved.
        /// </summary>
        public void Execute(IPlayerEventData data)
        {
            // Calculate the amount of pyramids we want to add:
            int pyramidCount = (int)Math.Ceiling((double)unlockTo / (double)levelsPerPyramid);

            // GetData
            List<List<LevelProgressDataLocal>> challengeProgress = data.GetPlayerData<List<List<LevelProgressDataLocal>>>("challengeProgress", null);

            // Create the list if it is empty.
            int amountOfLevels = 0;

            if (challengeProgress == null)
            {
                challengeProgress = new List<List<LevelProgressDataLocal>>();
            }

            // amountOfLevels counts only entries created here, so existing entries do not count
            // toward unlockTo and the loops may end after pyramidCount pyramids with fewer added.
            for (int pyramidIndex = 0; pyramidIndex < pyramidCount; ++pyramidIndex)
            {
                // Pads with nulls so the index is valid; only nulls are filled, so existing
                // progress is never overwritten.
                while (challengeProgress.Count <= pyramidIndex)
                    challengeProgress.Add(null);

                //If the pyramid doesn't exit we are very likely to crash the server, so safty first.
                if (challengeProgress[pyramidIndex] == null)
                {
                    challengeProgress[pyramidIndex] = new List<LevelProgressDataLocal>();
                }

                for (int levelIndex = 0; levelIndex < levelsPerPyramid; ++levelIndex)
                {
                    while (challengeProgress[pyramidIndex].Count <= levelIndex)
                        challengeProgress[pyramidIndex].Add(null);

                    //Set 2 stars on each level if it is not set already.
                    if (challengeProgress[pyramidIndex][levelIndex] == null)
                    {
                        challengeProgress[pyramidIndex][levelIndex] = new LevelProgressDataLocal { stars = starsToReceive };
                        amountOfLevels++;
                    }

                    //Stop when we reached the way point
                    if (amountOfLevels == unlockTo)
                    {
                        break;
                    }
                }

                //Exit the loop already.
                if (amountOfLevels == unlockTo)
                {
                    break;
                }
            }

            //Save all the data.
            data.SetPlayerData("challengeProgress", challengeProgress);
        }

    }

    /// <summary>
    /// Updates the player inventory by the supplied update
    /// </summary>
    public class UpdateInventoryEvent : BaseEvent, IPlayerEvent
    {
        /// <summary>
        /// The change to the inventory that we want to cause
        /// </summary>
        public Inventory inventoryChange;

        public UpdateInventoryEvent()
        {
        }

        /// <summary>
        /// Executes the event, updating the inventory
        /// </summary>
        public void Execute(IPlayerEventData data)
        {
            // First get the dictionary, then create a wrapper around it
            Dictionary<string, int> contents =
                data.GetPlayerData<Dictionary<string, int>>("inventory", null);

            Inventory inventory = new Inventory(contents);

            inventory.UpdateInventory(inventoryChange);

            // Check for negatives
            if (inventory.contents.ContainsKey("coins") && inventory.contents["coins"] < 0)
            {
                // Negative coins are only logged; the contents are still saved.
                Debug.LogError("Player should never go below 0 coins, SOUND THE ALARM!");
            }

            // Save the new contents back to the player
            data.SetPlayerData("inventory", inventory.contents);
        }
    }
}
