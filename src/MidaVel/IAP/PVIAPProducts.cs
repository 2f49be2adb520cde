using System;

namespace MidaVel.IAP
{
    /// <summary>
    /// The packs sold for real money. A product's store id is its type's name, which is also the
    /// reward id in the iapContentRewards resource and the player's iapPurchasses flag.
    /// </summary>
    public static class PVIAPProducts
    {
        public enum ProductType
        {
            BuildPackTier1,
            BuildPackTier2,
            BuildPackTier3,
            CakePackTier1,
            CakePackTier2,
            CakePackTier3,
            CakePackTier4,
            CakePackTier5,
            CakePackTier6,
            CakePackTier7,
            DinnerPackTier1,
            DinnerPackTier2,
            DinnerPackTier3,
            DinnerPackTier4,
            DinnerPackTier5,
            DinnerPackTier6,
            DinnerPackTier7,
            SortingPackTier1,
            SortingPackTier2,
            SortingPackTier3,
            FlipPackTier1,
            FlipPackTier2,
            FlipPackTier3,
            FlipPackTier4
        }

        public static string IdFromType(ProductType type)
        {
            return type.ToString();
        }

        /// <summary>
        /// Throws on an id that names no product.
        /// </summary>
        public static ProductType TypeFromId(string id)
        {
            return (ProductType)Enum.Parse(typeof(ProductType), id);
        }
    }
}
