/*
 * Forwards the requested inventory change unchanged as one UpdateInventoryEvent, without reading
 * the player's current inventory.
 */
using System.Collections;
using System.Collections.Generic;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace JalveRa.Events
{
    public class InventoryChangeEvent : IGameEvent
    {
        public Inventory inventoryChange;

        public IEnumerable<IPlayerEvent> Execute (IGameEventData data)
		{
			yield return new UpdateInventoryEvent
			{
				inventoryChange = inventoryChange
			};
		}
    }
}
