/*
 * Price table mapping item ids to price lists, where the price depends on how many times an item
 * was already bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MidaVel.GameTemplate.Gamelogic
{
    [Serializable]
    public class IngamePrices
    {
        public readonly Dictionary<string, ItemValue> prices;
        public IngamePrices()
        {
            prices = new Dictionary<string, ItemValue>();
        }

        public IngamePrices(Dictionary<string, ItemValue> prices)
        {
            this.prices = prices;
        }

        public int GetPrice(string ID, int timesBought)
        {
            // Throws KeyNotFoundException for an id that is not in the table.
            return prices[ID].GetPrice(timesBought);
        }
    }

    [Serializable]
    public class ItemValue
    {
        private readonly int[] pricelist;

        public ItemValue(int price)
        {
            pricelist = new[] {price};
        }

        public ItemValue(int[] pricelist)
        {
            this.pricelist = pricelist;
        }

        public int GetPrice(int timesBought)
        {
            // Clamping reuses the last price once purchases pass the end of the list. With prices
            // {5, 10, 20}, a fourth purchase (timesBought 3) costs 20, and a negative count costs
            // 5.
            return pricelist[Mathf.Clamp(timesBought, 0, pricelist.Length - 1)];
        }
    }
}
