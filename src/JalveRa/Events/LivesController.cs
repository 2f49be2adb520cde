/*
 * Holds game events for buying, granting and controlling lives, plus LivesControllerEvent, a
 * player event that edits lives data directly. Diamond-priced buy events read a price from
 * gameSettings and yield the spend before the lives change. The grant and forever events skip
 * payment. Diamond pack events read a tier amount and yield a diamond receipt.
 * LivesControllerEvent keeps life between 0 and 5 and tracks an infinite-lives window stored as a
 * grant time plus a duration.
 */
using System;
using System.Collections.Generic;
using MidaVel.Plugin.LitJson;
using JalveRa;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
	public class Buy1LifeEvent : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            // The stored price must be a boxed int because it is cast straight to int. It is then
            // converted to uint for the spend.
            int price = (int)data.GetResourceData("gameSettings", "buy1LifePrice");

            yield return new SpendDiamondsPlayerEvent((uint)price);
            yield return new ReceiveLifeEvent(); //to differentiate it from grant lives events. 
        }
    }

	public class BuyLivesEvent : IGameEvent
    {
		public uint Amount;

		public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			int price = (int)data.GetResourceData("gameSettings", "buy1LifePrice");

			// The total is the per-life price times Amount in uint arithmetic, charged in one
			// spend event. For example, price 10 and Amount 3 spend 30 and then yield three lives.
			yield return new SpendDiamondsPlayerEvent((uint)price * Amount);
			// Amount 0 still yields a spend event of 0 but no lives.
			for (int i = 0; i < Amount; i++)
			{
				yield return new ReceiveLifeEvent(); //to differentiate it from grant lives events.
			}
		}
    }

    public class BuyFullLivesEvent : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int price = (int)data.GetResourceData("gameSettings", "buyRefillLivesPrice");

            // Convert.ToUInt32 throws OverflowException for a negative price, whereas the other
            // buy events cast without a check.
            yield return new SpendDiamondsPlayerEvent(System.Convert.ToUInt32(price));
            yield return new RefillAllLivesEvent();
        }
    }
    public class BuyUnlimitedLives1Day : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
			int price = (int)data.GetResourceData("gameSettings", "buyUnlimitedLives1Day");
            yield return new SpendDiamondsPlayerEvent((uint)price);
            yield return new RefillAllLivesEvent();
            // One day is 60*60*24 = 86,400 seconds.
            yield return new SetUnlimitedLivesPeriodEvent
            {
                secondsUntil = 60 * 60 * 24,
                method = SetUnlimitedLivesPeriodEvent.UnlimitedLivesMethod.SetPeriod,
            };
        }
    }

    public class BuyUnlimitedLives7Day : IGameEvent
    {
		public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			int price = (int)data.GetResourceData("gameSettings", "buyUnlimitedLives7Days");
			yield return new SpendDiamondsPlayerEvent((uint)price);
			yield return new RefillAllLivesEvent();
			// Seven days is 604,800 seconds.
			yield return new SetUnlimitedLivesPeriodEvent
			{
				secondsUntil = 60 * 60 * 24 * 7,
				method = SetUnlimitedLivesPeriodEvent.UnlimitedLivesMethod.SetPeriod,
			};
        }
    }

	/// <summary>
	/// Yields no spend event, unlike the diamond purchases. SetForever is given no secondsUntil.
	/// </summary>
	public class BuyUnlimitedLivesForeverEvent : IGameEvent
	{
        public IAPReceipt receipt;

		public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
		{
			yield return new RefillAllLivesEvent();
			yield return new SetUnlimitedLivesPeriodEvent
			{
				method = SetUnlimitedLivesPeriodEvent.UnlimitedLivesMethod.SetForever
			};
		}
	}

    public class RestoreUnlimitedLivesEvent : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            // Yields the same two events as BuyUnlimitedLivesForeverEvent after writing a Unity
            // warning.
            UnityEngine.Debug.LogWarning("Player restored his unlimited lives. If this occurs too often we could have chating players");

            yield return new RefillAllLivesEvent();
            yield return new SetUnlimitedLivesPeriodEvent
            {
                method = SetUnlimitedLivesPeriodEvent.UnlimitedLivesMethod.SetForever,
            };
        }
    }

    /// <summary>
    /// Send this event if you want give user lives but they should not be granted unlimited lives
    /// </summary>
    public class GrantLivesEvent : IGameEvent
    {
        public int Amount;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            // The lives key and gameSettings maxLives must both hold boxed ints, or the direct
            // casts fail.
            int currentLives = (int)data.GetPlayerData("lives");
            int maxLives = (int)data.GetResourceData("gameSettings", "maxLives");
            int possibleLives = maxLives - currentLives;

            // Caps the grant at the free slots and writes the capped count back into Amount. For
            // example, max 5, current 3 and Amount 4 yield 2 lives; a player at or above max gets
            // none.
            Amount = Math.Min(Amount, possibleLives);

            for (int i = 0; i < Amount; i++)
            {
                yield return new ReceiveLifeEvent();
            }
        }
    }

    public class GrantUnlimitedLivesEvent : IGameEvent
    {
        /// <summary>
        /// Period length in seconds, passed unchanged to SetPeriod.
        /// </summary>
        public long secondsUntil;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new RefillAllLivesEvent();
            yield return new SetUnlimitedLivesPeriodEvent
            {
                secondsUntil = secondsUntil,
                method = SetUnlimitedLivesPeriodEvent.UnlimitedLivesMethod.SetPeriod,
            };
        }
    }

    /// <summary>
    /// Execute checks three cases in order: starting or extending infinite lives, keeping life full
    /// while a window is active, and otherwise clearing the window and applying changeValue clamped
    /// to 0..5.
    /// </summary>
    public class LivesControllerEvent : BaseEvent, IPlayerEvent
    {
        public int changeValue;
        public int infiniteLifeDuration;

        public void Execute(IPlayerEventData data)
        {
            // A positive duration with no life change sets life to 5, resets the grant time to
            // now, and adds to the stored duration. For example, stored 24 plus 24 gives 48.
            if (infiniteLifeDuration > 0 && changeValue == 0)
            {
                data.SetPlayerData("life", 5);
                data.SetPlayerData("infiniteLivesGrantedAt", BaseEvent.GetTime);
                int currentDuration = data.GetPlayerData<int>("infiniteLivesDuration", 0);
                data.SetPlayerData("infiniteLivesDuration", infiniteLifeDuration + currentDuration);
                return;
            }

            // While a window is active, any changeValue is ignored.
            if (CheckInfiniteLives(data))
            {
                data.SetPlayerData("life", 5);
                return;
            }

            // No window is active at this point, so both infinite-lives keys are zeroed even when
            // changeValue is 0.
            data.SetPlayerData("infiniteLivesGrantedAt", 0);
            data.SetPlayerData("infiniteLivesDuration", 0);

            if (changeValue != 0)
            {
                int currentLives = data.GetPlayerData<int>("life", 0);
                // For example, life 4 with +3 gives 7, stored as 5; life 1 with -3 gives -2,
                // stored as 0.
                int newLives = currentLives + changeValue;

                if (newLives > 0)
                {
                    data.SetPlayerData("life", newLives > 5 ? 5 : newLives);
                }
                else
                {
                    data.SetPlayerData("life", 0);
                }
            }
        }

        /// <summary>
        /// Returns false when no grant time is stored. Otherwise it converts the seconds elapsed
        /// since the grant to hours and compares them with infiniteLivesDuration. For example, a
        /// grant 7,200 seconds ago counts as 2 hours, and the window stays active while the
        /// duration exceeds 2.
        /// </summary>
        public bool CheckInfiniteLives(IPlayerEventData data)
        {
            long grantedAt = data.GetPlayerData<long>("infiniteLivesGrantedAt", 0L);
            if (grantedAt == 0L)
            {
                return false;
            }

            long now = BaseEvent.GetTime;
            long elapsedSeconds = now - grantedAt;

            return TimeSpan.FromSeconds(elapsedSeconds).TotalHours < data.GetPlayerData<int>("infiniteLivesDuration", 0);
        }
    }

    /// <summary>
    /// Forwards changeValue and infinteLifeDuration unchanged into one LivesControllerEvent.
    /// </summary>
    public class LivesControllerGameEvent : IGameEvent
    {
        public int changeValue;
        public int infinteLifeDuration;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            yield return new LivesControllerEvent
            {
                changeValue = changeValue,
                infiniteLifeDuration = infinteLifeDuration,
            };
        }
    }

	/// <summary>
	/// Each tier class reads its amount from gameSettings under the dotted key
	/// iapDiamondPacks.tierN, casts it to int and then uint, and yields one
	/// ReceiveDiamondsPlayerEvent.
	/// </summary>
	public class BuyDiamondPackTier1 : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int rewardAmount = (int)data.GetResourceData("gameSettings", "iapDiamondPacks.tier1");
            yield return new ReceiveDiamondsPlayerEvent((uint)rewardAmount);
        }
    }

    public class BuyDiamondPackTier2 : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int rewardAmount = (int)data.GetResourceData("gameSettings", "iapDiamondPacks.tier2");
            yield return new ReceiveDiamondsPlayerEvent((uint)rewardAmount);
        }
    }

    public class BuyDiamondPackTier3 : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int rewardAmount = (int)data.GetResourceData("gameSettings", "iapDiamondPacks.tier3");
            yield return new ReceiveDiamondsPlayerEvent((uint)rewardAmount);
        }
    }

    public class BuyDiamondPackTier4 : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int rewardAmount = (int)data.GetResourceData("gameSettings", "iapDiamondPacks.tier4");
            yield return new ReceiveDiamondsPlayerEvent((uint)rewardAmount);
        }
    }

    public class BuyDiamondPackTier5 : IGameEvent
    {
        public IAPReceipt receipt;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            int rewardAmount = (int)data.GetResourceData("gameSettings", "iapDiamondPacks.tier5");
            yield return new ReceiveDiamondsPlayerEvent((uint)rewardAmount);
        }
    }
}
