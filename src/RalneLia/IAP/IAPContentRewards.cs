/*
 * Serializable list of rewards, each pairing an id with a buns amount and item ids; it is
 * registered as the "iapContentRewards" resource.
 */
using System;

namespace RalneLia.IAP
{
    [Serializable]
    public class IAPContentRewards
    {
        public IAPReward[] iapRewards;
    }

    [Serializable]
    public class IAPReward
    {
        public string id;
        public int bunsReward;
        public string[] itemsReward;
    }
}
