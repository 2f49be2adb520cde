/// <summary>
/// Holds the string keys for sound effects and music as constants, grouped by game region in Sounds
/// and listed together in Music. Because they are const, the values are copied into calling code
/// when it compiles, so a changed value takes effect only where callers are rebuilt. Several values
/// differ from their identifiers: memmoryturn1 holds "memmory_turn_1" and WinStingerNormal holds
/// "Win_Stinger_Normal". The value, not the name, is therefore what must match a sound's key. The
/// nested classes have no instance members and serve only to group the constants.
/// </summary>
public class SoundNames
{
    public class Sounds
    {
        #region MiniGamesMainScreen

        public const string PurchaseSuccessSound = "PurchaseSuccessSound";

        public const string ButtonClick = "ButtonClick";
        public const string CoinPling = "CoinPling";
        public const string OpenShop = "OpenShop";
        public const string GameWon = "GameWon";
        public const string Alert = "Alert";
        public const string PopupIn = "PopupIn";
        public const string PopupOut = "PopupOut";

        #endregion

        #region CakeGame

        public const string CakeSwitch = "CakeSwitch";
        public const string CakeShark = "CakeShark";
        public const string CakeBomb = "CakeBomb";
        public const string CakeHammer = "CakeHammer";
        public const string CakeScreenshot = "CakeScreenshot";
        public const string CakeSelect = "CakeSelect";
        public const string CakePlace = "CakePlace";
        public const string CakeRemove = "CakeRemove";

        #endregion


        #region MemoryGame

        public const string memmoryshufflecards = "memmory_shuffle_cards";
        public const string memmoryturn1 = "memmory_turn_1";
        public const string memmoryturn2 = "memmory_turn_2";
        public const string memmoryturn3 = "memmory_turn_3";

        #endregion

        #region TowerGame

        public const string tower1 = "tower1";
        public const string tower2 = "tower2";
        public const string tower3 = "tower3";
        public const string tower5 = "tower5";
        public const string TowerFinished = "TowerFinished";

        #endregion

        #region Trashgame

        public const string TrashLoseLife = "TrashLoseLife";

        public const string TrashCorrectSort = "TrashCorrectSort";

        public const string TrashPipeExplode = "TrashPipeExplode";

        public const string TrashBinDefaultConsume = "TrashBinDefaultConsume";

        public const string TrashBinDefaultOpen = "TrashBinDefaultOpen";

        public const string TrashBinChemistryConsume = "TrashBinChemistryConsume";

        public const string TrashBinMonsterOpen = "TrashBinMonsterOpen";

        public const string TrashBinMonsterConsume = "TrashBinMonsterConsume";

        public const string TrashBinTeddyOpen = "TrashBinTeddyOpen";

        public const string TrashBinTeddyConsume = "TrashBinTeddyConsume";

        #endregion

        #region Safegame

        public const string SafeOpen = "SafeOpen";

        public const string SafeKeyHit = "SafeKeyHit";

        public const string SafeGroundHit = "SafeGroundHit";

        public const string NewHighscore = "NewHighscore";
        public const string WinStingerNewHighscore = "Win_Stinger_NewHighscore";
        public const string WinStingerNormal = "Win_Stinger_Normal";

        public const string SafeMystiqueHit = "SafeMystiqueHit";

        public const string SafeFlapseHit = "SafeFlapseHit";

        #endregion

        #region FeedingGame

        public const string Chew = "Chew";

        public const string DrinkWater = "DrinkWater";

        #endregion

    }

    public class Music
    {
        public const string IngameLoop = "IngameLoop";

        public const string cakemusic = "cake_music";
        public const string towermusic = "tower_music";
        public const string memorymusic = "memory_music";
        public const string trashmusic = "trash_music";
        public const string safemusic = "safe_music";
        public const string wmambience = "wm_ambience";
    }
}
