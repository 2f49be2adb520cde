/*
 * Builds the lookup table from each in-app product type to its store id and a per-product player
 * key, as the IIAPProductData that IAPMediator takes in its constructor. IAPMediator calls
 * GetProductData once the application has loaded and keeps the returned dictionary in a static
 * field. It then indexes that dictionary by the ProductType decoded from each successful purchase.
 * The table holds 24 hand-written entries in five families: three build, seven cake, seven dinner,
 * three sorting and four flip packs. These are the same 24 types the purchase success popup lists
 * in its switch.
 */
using MidaVel.IAP;
using System.Collections.Generic;
using static MidaVel.IAP.PVIAPProducts;

    /// <summary>
    /// Has no fields, so every instance yields the same table; it exists to be handed to
    /// IAPMediator as its data source.
    /// </summary>
    public class IAPProductData : IIAPProductData
    {
        /// <summary>
        /// Returns a new dictionary on each call, so changes a caller makes to its result do not
        /// reach later calls. Only storeId and UniquePlayerKey are set here. PurchaseSuccessString,
        /// which IAPMediator shows in the success popup, keeps whatever value IAPProduct gives it
        /// by default.
        /// </summary>
        public Dictionary<PVIAPProducts.ProductType, IAPProduct> GetProductData()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so listing the same
            // ProductType twice fails the whole call instead of overwriting an entry.
            var data = new Dictionary<PVIAPProducts.ProductType, IAPProduct>();

            //Build packs
            data.Add(PVIAPProducts.ProductType.BuildPackTier1,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.BuildPackTier1),
                    UniquePlayerKey = "iapPurchasses.BuildPackTier1",
                });
            // Each storeId is derived from the same enum value that serves as the key. Adding a
            // tier therefore means naming that value twice in one entry: once as the key and once
            // inside IdFromType.
            data.Add(PVIAPProducts.ProductType.BuildPackTier2,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.BuildPackTier2),
                    UniquePlayerKey = "iapPurchasses.BuildPackTier2",
            });
            // UniquePlayerKey is the prefix "iapPurchasses." followed by the enum name, so
            // BuildPackTier3 gives iapPurchasses.BuildPackTier3. IAPMediator sends this key as
            // uniqueIAPBought in the purchase event, so changing the prefix changes the key sent
            // for every purchase.
            data.Add(PVIAPProducts.ProductType.BuildPackTier3,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.BuildPackTier3),
                    UniquePlayerKey = "iapPurchasses.BuildPackTier3",
                });

            //Cake packs
            data.Add(PVIAPProducts.ProductType.CakePackTier1,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier1),
                    UniquePlayerKey = "iapPurchasses.CakePackTier1",
                });
            // Cake packs run from tier 1 to tier 7. Any ProductType that reaches
            // IAPMediator.ApplyPurchasedProduct without an entry here makes its indexer lookup
            // throw KeyNotFoundException.
            data.Add(PVIAPProducts.ProductType.CakePackTier2,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier2),
                    UniquePlayerKey = "iapPurchasses.CakePackTier2",
                });
            data.Add(PVIAPProducts.ProductType.CakePackTier3,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier3),
                    UniquePlayerKey = "iapPurchasses.CakePackTier3",
                });
            data.Add(PVIAPProducts.ProductType.CakePackTier4,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier4),
                    UniquePlayerKey = "iapPurchasses.CakePackTier4",
                });
            data.Add(PVIAPProducts.ProductType.CakePackTier5,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier5),
                    UniquePlayerKey = "iapPurchasses.CakePackTier5",
                });
            data.Add(PVIAPProducts.ProductType.CakePackTier6,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier6),
                    UniquePlayerKey = "iapPurchasses.CakePackTier6",
                });
            data.Add(PVIAPProducts.ProductType.CakePackTier7,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.CakePackTier7),
                    UniquePlayerKey = "iapPurchasses.CakePackTier7",
                });

            //Dinner packs
            data.Add(PVIAPProducts.ProductType.DinnerPackTier1,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier1),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier1",
                });
            // Dinner packs mirror the cake packs with seven tiers, and each entry is built the
            // same way: the key, a storeId from IdFromType and a player key named after the enum
            // value.
            data.Add(PVIAPProducts.ProductType.DinnerPackTier2,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier2),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier2",
                });
            data.Add(PVIAPProducts.ProductType.DinnerPackTier3,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier3),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier3",
                });
            data.Add(PVIAPProducts.ProductType.DinnerPackTier4,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier4),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier4",
                });
            data.Add(PVIAPProducts.ProductType.DinnerPackTier5,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier5),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier5",
                });
            data.Add(PVIAPProducts.ProductType.DinnerPackTier6,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier6),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier6",
                });
            data.Add(PVIAPProducts.ProductType.DinnerPackTier7,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.DinnerPackTier7),
                    UniquePlayerKey = "iapPurchasses.DinnerPackTier7",
                });

            //Sorting packs
            data.Add(PVIAPProducts.ProductType.SortingPackTier1,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.SortingPackTier1),
                    UniquePlayerKey = "iapPurchasses.SortingPackTier1",
                });
            // Sorting packs stop at tier 3 and the flip packs below stop at tier 4; the order in
            // which entries are added has no effect on lookups by key.
            data.Add(PVIAPProducts.ProductType.SortingPackTier2,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.SortingPackTier2),
                    UniquePlayerKey = "iapPurchasses.SortingPackTier2",
                });
            data.Add(PVIAPProducts.ProductType.SortingPackTier3,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.SortingPackTier3),
                    UniquePlayerKey = "iapPurchasses.SortingPackTier3",
                });

            //Flip packs
            data.Add(PVIAPProducts.ProductType.FlipPackTier1,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.FlipPackTier1),
                    UniquePlayerKey = "iapPurchasses.FlipPackTier1",
                });
            data.Add(PVIAPProducts.ProductType.FlipPackTier2,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.FlipPackTier2),
                    UniquePlayerKey = "iapPurchasses.FlipPackTier2",
                });
            data.Add(PVIAPProducts.ProductType.FlipPackTier3,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.FlipPackTier3),
                    UniquePlayerKey = "iapPurchasses.FlipPackTier3",
                });
            data.Add(PVIAPProducts.ProductType.FlipPackTier4,
                new IAPProduct
                {
                    storeId = PVIAPProducts.IdFromType(PVIAPProducts.ProductType.FlipPackTier4),
                    UniquePlayerKey = "iapPurchasses.FlipPackTier4",
                });

            // Returns all 24 entries; ProductType values not listed above have no entry in the
            // result.
            return data;
        }
    }
