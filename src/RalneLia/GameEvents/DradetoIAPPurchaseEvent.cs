/*
 * Applies an in-app purchase: it rejects a missing receipt or a repeat one-time buy, looks up the
 * package's reward, adds its items to the player's IAP item list, and gives every child the bun
 * reward plus that whole list.
 */
using System.Collections.Generic;
using System.Linq;
using RalneLia.IAP;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;

namespace RalneLia.GameEvents
{
    public class DradetoIAPPurchaseEvent : IGameEvent
    {
        public string storeId;
        public string packageId;
        public IAPReceipt receipt;
        public string uniqueIAPBought;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            if (receipt == null)
                throw new LogicException("no receipt - all iap purchases must have a receipt");

            // With a one-time key set, a key that is already true throws before any event is
            // yielded; otherwise its flag is yielded first.
            if (!string.IsNullOrEmpty(uniqueIAPBought))
            {
                var hasBoughtItem = data.GetPlayerData(uniqueIAPBought, false);

                if (hasBoughtItem)
                    throw new LogicException(string.Format("Can not buy product - this is a one time buy and has already been bought. StoreId: {0}, packageId: {1}", storeId, packageId));

                yield return new SetGenericPlayerDataEvent(uniqueIAPBought, true);
            }

            // Without stored children, a single new Child gets the reward.
            var children = data.GetPlayerData("childs", new[] { new Child() });
            var purchasses = data.GetResourceData("iapContentRewards", "iapRewards", new IAPReward[0]);

            var reward = purchasses.FirstOrDefault(o => o.id == packageId);

            var parentBoughtItems = data.GetPlayerData("itemsBoughtThroughIAP", new string[0]);
            // Example: stored ["a"] and reward ["a","b"] give ["a","b"].
            parentBoughtItems = parentBoughtItems.Concat(reward.itemsReward).Distinct().ToArray();

            yield return new SetGenericPlayerDataEvent("itemsBoughtThroughIAP", parentBoughtItems);

            foreach (var child in children)
            {
                child.buns += reward.bunsReward;

                // Each child gets every item ever bought through IAP, not just this package's; a
                // child holding ["c"] ends with c, a and b.
                var itemsBoughtThroughIAP = child.boughtItems.Concat(parentBoughtItems).Distinct().ToArray();
                child.boughtItems = itemsBoughtThroughIAP;
            }

            yield return new SetGenericPlayerDataEvent("childs", children);
        }
    }
}
