using System;
using System.Collections.Generic;

namespace MidaVel.GameTemplate.Gamelogic
{
    /// <summary>
    /// Spending is tracked as pending changes against the player inventory, plus a per-item
    /// purchase counter that drives escalating prices.
    /// </summary>
    public class GameEconomy
    {
        private Inventory inventory;
        /// <summary>
        /// Holds amounts taken away; balances are the inventory count minus this count.
        /// </summary>
        private Inventory inventoryChanges;
        private IngamePrices prices;

        /// <summary>
        /// Times each item has been consumed in this session, used as the price tier index.
        /// </summary>
        private Dictionary<string, int> itemsUsed;

        public GameEconomy(Inventory playerInventory = null, IngamePrices priceList = null)
        {
            inventory = playerInventory;
            inventoryChanges = new Inventory();
            prices = priceList;
            itemsUsed = new Dictionary<string, int>();
        }

        /// <summary>
        /// Returns the balance after pending spending, e.g. 50 coins in inventory with 20 spent
        /// returns 30.
        /// </summary>
        public float GetCurrency(string currencyID)
        {
            return inventory.GetCount(currencyID) - inventoryChanges.GetCount(currencyID);
        }

        public void ConsumeItem(string currencyID)
        {
            // Throws rather than silently spending when the price is above the coin count.
            if (!CanAffordItem(currencyID)) //Fail safe, in case we don't check against whether you can afford something before doing actions
                throw new Exception(string.Format("Player cannot afford {0}. Cost: {1}. Currently has: {2}", currencyID,
                    prices.GetPrice(currencyID, itemsUsed[currencyID]), inventory.GetCount("coins")));
            // Price must be read before the counter is bumped below, so this purchase pays the
            // current tier.
            var cost = GetPrice(currencyID);

            //Take 1 item from the inventory 
            inventoryChanges.UpdateInventoryItem(currencyID,1, false);

            //Pay with inventory coins
            inventoryChanges.UpdateInventoryItem("coins", cost, false);

            //Update local counter for itemsUsed;
            if (itemsUsed.ContainsKey(currencyID))
            {
                itemsUsed[currencyID]++;
            }
            else
            {
                itemsUsed[currencyID] = 1;
            }
        }

        /// <summary>
        /// Compares against the coin balance after pending spending, so earlier spending in this
        /// session is subtracted.
        /// </summary>
        public bool CanAffordItem(string currencyID)
        {
            return GetPrice(currencyID) <= GetCurrency("coins");
        }

        /// <summary>
        /// Has a side effect: the first lookup of an item registers it with a count of zero. Throws
        /// if prices is null or the item has no price entry.
        /// </summary>
        public int GetPrice(string currencyID)
        {
            if (!itemsUsed.ContainsKey(currencyID))
            {
                itemsUsed[currencyID] = 0;
            }
            return prices.GetPrice(currencyID, itemsUsed[currencyID]);
        }
    }
}
