/*
 * Spends diamonds without ever taking more than the player holds.
 */
using System;
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;
using UnityEngine;

namespace JalveRa.Events
{
	public class EditorSpendDiamondsEvent : IGameEvent
    {
        public EditorSpendDiamondsEvent()
        {
        }

		public EditorSpendDiamondsEvent(uint amount) 
		{
			this.Amount = amount;
		}

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
			int currentDiamonds = data.GetPlayerData<int>("diamonds", 0);

			// An overspend is only logged, and the clamp below keeps the spend within the balance.
			// For example, Amount 50 with 30 held spends 30.
			if(Amount > currentDiamonds)
			{
				Debug.LogError("We have spent more diamonds than we have. This should not be possible.");
			}

            yield return new SpendDiamondsPlayerEvent((uint)Math.Min(Amount, currentDiamonds));
        }
		public uint Amount;
    }
}
