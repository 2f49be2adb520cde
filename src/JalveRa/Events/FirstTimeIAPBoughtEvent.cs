/*
 * Holds two one-shot flag events. Each reads a boolean player flag that defaults to false when
 * absent. If the flag is false it yields an event setting it to true; if the flag is already true
 * it throws LogicException.
 */
using System.Collections.Generic;
using JalveRa.Interfaces;
using JalveRa.Events;

namespace JalveRa.Events
{
    public class FirstTimeIAPBoughtEvent : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            bool hasBoughtIapBefore = data.GetPlayerData<bool>("boughtIapFirstTime", false);
            // Execute is an iterator, so this check and throw run only when the caller starts
            // enumerating, not when Execute is called.
            if (hasBoughtIapBefore)
            {
                throw new LogicException("cant set first time iap bought flag. Its already set to true");
            }

            yield return new SetGenericPlayerDataEvent("boughtIapFirstTime", true);
        }
    }

    public class NoAdsBoughtEvent : IGameEvent
    {
        public IEnumerable<IPlayerEvent> Execute(IGameEventData data)
        {
            bool hasBoughtNoAdBefore = data.GetPlayerData<bool>("hasBoughtAdFree", false);
            if(hasBoughtNoAdBefore)
            {
                throw new LogicException("cant set first time no ads bought flag. Its already set to true");
            }

            yield return new SetGenericPlayerDataEvent("hasBoughtAdFree", true);
        }
    }
}
