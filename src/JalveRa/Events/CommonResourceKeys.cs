/*
 * Constant string keys for entries inside player and resource data: lives and their timers,
 * currencies, price entries, account flags and voucher rates. Each value is the literal key text
 * passed to lookups such as GetPlayerData, and it does not always match the member name. Renaming
 * a member leaves the key unchanged, but editing a value changes the key that is read and written.
 */
namespace JalveRa.Events
{
    public static class CommonResourceKeys
    {
        public const string Lives = "lives";
        public const string MaxLives = "maxLives";
        public const string LifeInterval = "lifeInterval";
        /// <summary>
        /// The stored text is abbreviated to livesUnlimTill, so search by value rather than by
        /// member name when tracing this key.
        /// </summary>
        public const string UnlimitedLivesUntil = "livesUnlimTill";
        public const string LifeTimer = "lifeTimer";
        public const string OwnUnlimitedLives = "ownUnlimitedLives";

        public const string Points = "points";
        public const string Diamonds = "diamonds";
        /// <summary>
        /// Stored under the short text vp.
        /// </summary>
        public const string VoucherPoints = "vp";

        // Diamond and other prices
        public const string diamondsTier1 = "iapDiamondPacks.tier1";
        /// <summary>
        /// The five tier keys are dotted paths under iapDiamondPacks, unlike the flat keys around
        /// them.
        /// </summary>
        public const string diamondsTier2 = "iapDiamondPacks.tier2";
        public const string diamondsTier3 = "iapDiamondPacks.tier3";
        public const string diamondsTier4 = "iapDiamondPacks.tier4";
        public const string diamondsTier5 = "iapDiamondPacks.tier5";
        public const string Buy1LifePrice = "buy1LifePrice";
        public const string BuyRefillLivesPrice = "buyRefillLivesPrice";
        /// <summary>
        /// Both unlimited-lives price keys leave out the Price suffix that their member names
        /// carry.
        /// </summary>
        public const string BuyUnlimitedLives1DayPrice = "buyUnlimitedLives1Day";
        public const string BuyUnlimitedLives7DaysPrice = "buyUnlimitedLives7Days";

        /// <summary>
        /// The stored text drops the Buy prefix that the member name has.
        /// </summary>
        public const string BuyUnlockHubPrice = "unlockHubPrice";

        public const string FacebookId = "facebookId";
        public const string DeviceId = "deviceId";
        public const string LastPlayedVersion = "lastPlayedVersion";
        public const string HasBoughtAdFree = "hasBoughtAdFree";
        public const string HideStarterPack = "hideStarterPack";
        public const string StarterPack = "starterPack";
        public const string BoughtIAPFirstTime = "boughtIapFirstTime";
        public const string VouchersPerMinute = "vouchersPerMinute";
        public const string VouchersPerTurn = "vouchersPerTurn";
        public const string VouchersPerDifficulty = "vouchersPerDifficulty";
        public const string VouchersPerMove = "vouchersPerMove";

        public const string Inventory = "inventory";
        public const string MelririxVideoUrlsWatched = "melririxVideoUrlsWatched";
    }
}
