/// <summary>
/// Holds string keys for notifications, grouped into nested classes by feature and passed to
/// Notifications.Instance in Dispatch and Register calls. Only the string values reach those calls,
/// so keys in different groups must differ in value to stay separate. Renaming a constant leaves
/// existing listeners working, while changing its value does not. Because the members are const,
/// their values are copied into calling code when that code is compiled.
/// </summary>
public static class NotificationIds
{
	/// <summary>
	/// Settings, Misc, UI, GameEvents, PushNotifications, BunRewards and DinnerGame are non-static
	/// classes while the later groups are static; none has instance members, so the difference only
	/// affects whether they can be instantiated.
	/// </summary>
	public class Settings
	{
		public const string ToggleSound = "ToggleSound";
		public const string ToggleMusic = "ToggleMusic";
		public const string TogglePushNotifications = "TogglePushNotifications";
	}

	public class Misc
	{
		public const string adWatched = "Ad Watched";
	}

	public class UI
	{
		public const string PlayButtonSound = "Play Button Sound";
		public const string VoucherPointsClicked = "VoucherPointsClicked";
		public const string LogInClicked = "LogInClicked";
		public const string OpenSignupFlow = "OpenSignupFlow";
		public const string IAPShopClicked = "IAPShopClicked";
		public const string StartGameClicked = "StartGameClicked";
		public const string StartLevelClicked = "StartLevelClicked";
	}

	public class GameEvents
	{
		public const string OnNewGame = "On New Game";
		/// <summary>
		/// Dispatched by Preloader.StartGame with a GameStartData payload.
		/// </summary>
		public const string GameLoadedAndStarting = "Game Loaded and Started";
		/// <summary>
		/// The value SetLevel differs from the constant name InitGame; listeners match on the
		/// value.
		/// </summary>
		public const string InitGame = "SetLevel";
		public const string RequestStartGame = "Request Start Game";
		public const string RequestContinue = "Request Continue Game";
		public const string GameQuit = "Game quit";
		public const string RequestGameQuit = "Request game quit";
		public const string RequestGameOver = "Request Game End";
		public const string EndGame = "Game End";
		public const string ContinueGame = "Continue Game";
		public const string PlayerOutOfLives = "PlayerOutOfLives";
		public const string StartGame = "Game Started";
		public const string LoadGameOver = "Load GameOver";
		public const string BoostersUpdated = "BoostersUpdated";
		public const string RewardPlayer = "Reward Player";
		public const string GiveExtraLife = "Give extra life";
		public const string GiveExtraPoints = "GiveExtraPoints";
		public const string DAILY_SPIN_CLICKED = "Daily Spin Button Clicked";
		public const string DAILY_SPIN_REWARD = "Daily Spin Reward";
		public const string RequestCloseVouchersAd = "Request Close VouchersAd";
		/// <summary>
		/// Dispatched by LoadManager right after it starts loading the loading screen scene.
		/// </summary>
		public const string BeginLoadScreen = "BeginLoadScreen";
		/// <summary>
		/// Dispatched by LoadManager only when the target scene is Game or Splash, after that scene
		/// has loaded and the minimum load time has passed, and before AssetDependencies readiness
		/// is awaited.
		/// </summary>
		public const string LoadingIsDone = "LoadingIsDone";
	}

	public class PushNotifications
	{
		public const string PostPushNotification = "PostNotification";
		public const string PushNotificationsAccepted = "PushNotificationsAccepted";
		public const string PushNotificationsDeclined = "PushNotificationsDeclined";
	}

	public class BunRewards
	{
		/// <summary>
		/// Values in this group and several below carry a group prefix such as DinnerGame. or
		/// memoryGame_, while others are plain phrases; the prefix is part of the key itself.
		/// </summary>
		public const string OnBunRewardPopopOpened = "BunRewards.OnBunRewardPopopOpened";
	}

	public class DinnerGame
	{
		public const string ItemPickedUp = "DinnerGame.ItemPickedUp";
		public const string ItemDropped = "DinnerGame.ItemDropped";
	}

	public static class AccountArea
	{
		public const string SignUpClosed = "SignUp Closed";
	}

	public static class Bilkajagten
	{
		public const string SubmitCode = "Submitted bilkajagten code";
		public const string GuessedCorrect = "Bilkajagten code guessed!";
		public const string SetCharacter = "Set bilkajagten character";
	}

	public static class DradetoWidget
	{
		public const string DradetoHintRequest = "DradetoWidget.DradetoHintRequest";
	}

	public static class CakeGame
	{
		public const string SelectedItem = "Selected cake item";
		public const string PlacedItem = "Placed Cake Itwem";
		public const string CakeDestructionInProgress = "CakeDestructionInProgress";
		public const string CakeDestructionCompleted = "CakeDestructionCompleted";
		public const string DisableCakeInteraction = "Disabled cake interaction";
		public const string EnableCakeInteraction = "Enabled cake interaction";
		public const string ScreenshotTaken = "Screenshot Taken";
		public const string CloseSreenshot = "Closing Screenshot";
	}

	public static class ChildSelectionPanel
	{
		/// <summary>
		/// The value reads differently from the name ChildDataChanged, so dispatchers and listeners
		/// must use the same constant or the exact value.
		/// </summary>
		public const string ChildDataChanged = "Adding Child Closed";
	}

	public static class ComicGame
	{
		public const string OpenComic = "Opening comic";
		public const string CloseComic = "Closing comic";
		public const string ComicWatchedToEnd = "User finished a comic";
		public const string DeleteComic = "Deleted a comic";
	}

	public static class GameTemplate
	{
		public const string UpdateWidgetCount = "Updated widget counts";
		public const string UpdateWidget = "Updated widget";

		public const string UpdateWidgetCountAnimatable = "Updated widget counts with animatables";
	}

	public static class MainApplication
	{
		/// <summary>
		/// Equal to the literal that MainApplication.Start dispatches after the backend is ready,
		/// so listeners registered with this constant receive it.
		/// </summary>
		public const string ApplicationReady = "all controllers loaded";
	}

	public static class MemoryGame
	{
		public const string CardClicked = "memoryGame_CardClicked";
		public const string OpenCard = "memoryGame_openCard";
		public const string CardDidOpen = "memoryGame_CardDidOpen";
		public const string CardWillClose = "memoryGame_CardWillClose";
		public const string CardDidClose = "memoryGame_CardDidClose";
		public const string CardNoMatch = "memoryGame_CardNoMatch";
		public const string CardMatched = "memoryGame_CardMatched";
	}

	public static class MiniGame
	{
		public const string ShopClosedAfterPlayClicked = "ShopClosedAfterPlayeClicked";
		public const string ShopClosed = "Shop Closed";
		public const string ShopOpened = "Shop Opened";
		public const string RequestLoadMinigame = "RequestLoadMinigame";
		public const string UnloadMiniGame = "UnloadMiniGame";
		public const string PrepareNewGame = "PrepareNewGame";
		public const string GameModeSelected = "GameModeSelected";
		public const string BeginPlayNewGame = "BeginPlayNewGame";
		public const string RestartGame = "RestartGame";
		public const string GameEnded = "GameEnded";
		public const string GameLost = "GameLost";
		public const string GameWon = "GameWon";
		public const string GameExited = "GameExited";
		public const string ScoreIncreased = "ScoreIncreased";
		public const string BuyShopItem = "BuyItem";
		public const string SelectShopItem = "SelectedItem";
		public const string PrepareGameController = "PrepareGameController";
		public const string BunDataChanged = "Bun data changed";
		public const string GameModePopupClosed = "GameModePopupClosed";
	}

	public static class SafeGame
	{
		public const string SafeOpened = "Safe opened";
	}

	public static class TowerGame
	{
		public const string DecorationColliderPlaced = "new decoration collider placed";
		public const string GameOverBottomReached = "GameOverBottomReached";
		public const string NewGameStarted = "NewGameStarted";
		public const string NewBlockSpawned = "NewBlockSpawned";
		public const string NewBlockPlacedOnTower = "NewBlockPlacedOnTower";
		public const string PerfectHit = "PerfectHit";
		public const string TowerGameOver = "TowerGameOver";
		public const string ResetTowerGame = "Resetting tower game";
		public const string CameraMove = "move camera to position";
	}

	public static class TrashGame
	{
		public const string UpdateLives = "Trash update lives";
		public const string LifeLost = "Trash life lost";
		public const string ItemPickedUp = "Trash Item Picked Up";
		public const string ItemDropped = "Trash Item Dropped";
		public const string ItemSorted = "Trash Item Sorted";
		public const string TrashGameEnded = "It is Endnsday My Dudes";
	}

	public static class UniWebView
	{
		public const string MessageReceived = "UniWebView.MessageReceived";
		public const string NewPageLoaded = "UniWebView.NewPageLoaded";
	}

	public static class VideoPlayerEvents
	{
		public const string VideoWatchedToEnd = "Video Watched To End";
		public const string AskForDataDownload = "Asking the user for data download";
		public const string NoInternetAvailable = "Can't download video, no internet";
		public const string VideoDownloaded = "Video downloaded";
	}
    
	public static class WorldMapJewel
	{ 
		public const string CleanPortalGems = "Clean Portal Gems";
	}
}
