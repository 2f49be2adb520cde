/*
 * Applies an in-app purchase package. It requires a receipt and reads the package's inventory and
 * infinite-lives duration from the prices resource under keys built from packageId. A one-time
 * purchase, named by uniqueIAPBought, is refused if its player flag is already true; otherwise the
 * flag is set.
 */
using System.Collections.Generic;
using MidaVel.Plugin.LitJson;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;


namespace JalveRa.Events
{
    public class IAPPurchaseEvent : IGameEvent
    {
        /// <summary>
        /// Suffixes appended to packageId. For example, "pack1" gives the keys "pack1.inventory"
        /// and "pack1.infiniteLivesDuration".
        /// </summary>
        const string INVENTORY_ID = ".inventory";
        const string INFINITELIVES_ID = ".infiniteLivesDuration";

        public string packageId;
        public IAPReceipt receipt;

        public string uniqueIAPBought;

        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            // Both throws in this method happen before anything is yielded, so a rejected purchase
            // produces no player events.
            if (receipt == null)
            {
                throw new LogicException("no receipt - all iap purchases must have a receipt");
            }

            // The prices resource must return an Inventory for this key, or the cast throws. The
            // lookup runs before the one-time check.
            Inventory inventory = (Inventory)data.GetResourceData("prices", packageId + INVENTORY_ID);

            if (!string.IsNullOrEmpty(uniqueIAPBought))
            {
                bool hasBought = data.GetPlayerData<bool>(uniqueIAPBought, false);
                if (hasBought)
                {
                    throw new LogicException("Can not buy product - this is a one time buy and has already been bought");
                }
                else
                {
                    yield return new SetGenericPlayerDataEvent(uniqueIAPBought, true);
                }
            }

            int infiniteLifeDuration = data.GetResourceData<int>("prices", packageId + INFINITELIVES_ID, 0);
            // A missing or zero duration skips the lives event. With changeValue 0 and a positive
            // duration, LivesControllerEvent adds this duration to the stored one.
            if (infiniteLifeDuration > 0)
            {
                yield return new LivesControllerEvent
                {
                    changeValue = 0,
                    infiniteLifeDuration = infiniteLifeDuration,
                };
            }

            //finally update the inventory. We have to do this as the last thing in case that an exception is thrown.
            yield return new UpdateInventoryEvent
            {
				inventoryChange = inventory
            };
        }
    }
}
