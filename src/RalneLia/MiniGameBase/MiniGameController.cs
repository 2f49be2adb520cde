/*
 * A persistent singleton that holds the configured game identities and loads mini-games.
 * LoadMinigame dispatches "RequestLoadMinigame". OnLoadMiniGame records the last game, fades out
 * the music, loads the identity's dependencies, and asks LoadManager for the scene. When the scene
 * is ready, it builds the model and dispatches "PrepareGameController" and then "PrepareNewGame".
 * "BeginLoadScreen" unloads the current game's dependencies. Identity types map to scene names and
 * to data and level pairs through two matching if-chains, and both chains must be extended
 * together when a game is added.
 */
using System.Linq;
using UnityEngine;
using MidaVel.Plugin.Backend;
using MidaVel.GameTemplate.Gamelogic;
using MidaVel.Plugin;

namespace RalneLia.MiniGameBase
{
	public class MiniGameController : MonoBehaviour
	{
		[SerializeField] private MiniGameIdentity[] games;
		
		private MiniGameIdentity currentGame = null;

		public MiniGameIdentity CurrentMinigame 
		{
			get => currentGame;
			private set => currentGame = value;
		}
		
		public static MiniGameController Instance
        {
            get;
            private set;
        }

		private void Awake()
		{
			// The static helpers read Instance. GetMiniGames and GetIdentityFromName use it
			// without a null check, while GetGameIdentity checks it.
			Instance = this;
			DontDestroyOnLoad (this);
			// Handlers are registered once, in Awake, and nothing here unregisters them.
			RegisterEvents ();
		}

        private void RegisterEvents()
        {
            Notifications.Instance.Register("RequestLoadMinigame", OnLoadMiniGame);
            Notifications.Instance.Register("BeginLoadScreen", OnBeginLoadScreen);
        }
		
		public static MiniGameIdentity[] GetMiniGames()
		{
			return Instance.games;
		}

		public static MiniGameIdentity GetIdentityFromName(string name)
		{
			// Matches by scene name, not asset name; for example "CakeGame" returns the
			// CakeGameIdentity. First throws InvalidOperationException when nothing matches.
			return Instance.games.First(g => Instance.GetSceneName(g) == name);
		}

		public static MiniGameIdentity GetGameIdentity<T>() where T : MiniGameIdentity
		{
			MiniGameIdentity gameIdentity = null;

			if(Instance)
			{
				gameIdentity = Instance.games.FirstOrDefault(o => o.IsGameType<T>());
			}

			// When no configured identity has exactly type T, a fresh unconfigured instance is
			// returned. It is not added to games.
			if (!gameIdentity)
			{
				Debug.LogWarning("Could not get game identity " + typeof(T).Name + " . Creating default game");
				gameIdentity = (T)ScriptableObject.CreateInstance(typeof(T));
			}

			return gameIdentity;
		}
		
        private void OnBeginLoadScreen(object payload)
        {
            if (currentGame != null)
            {
                currentGame.UnloadMiniGameDependencies();
                currentGame = null;
            }
        }

        public static void LoadMinigame(MiniGameIdentity identity)
        {
            Notifications.Instance.Dispatch("RequestLoadMinigame", identity);
        }

        private void OnLoadMiniGame(object payload)
        {
            // The payload must be a MiniGameIdentity; any other type becomes null here and the
            // next line dereferences it.
            var game = payload as MiniGameIdentity;

            //store last played game
            PVStorage.SetString("lastGamePlayed", game.SaveDataName);

            SoundManager.Instance.StopMusic (2.0f);

            // Dependencies are loaded before the scene request, so ShopData is already available
            // when scene controllers get "PrepareGameController".
            game.LoadMiniGameDependencies();

            LoadManager.Instance.GetScene(GetSceneName(game), () =>
            {
                var model = CreateMiniGame(game);

                SoundManager.Instance.PlayMusicWithFadeIn(game.MusicName, 1.0f, false);
                // The controller gets the identity first; the model follows in "PrepareNewGame".
                Notifications.Instance.Dispatch("PrepareGameController", game);
                Notifications.Instance.Dispatch("PrepareNewGame", model);

                // The safe game is left out of last-played and play-count tracking. This uses
                // 'is', so subclasses are also left out.
                if (!(game is SafeGameIdentity))
                {
                    Notifications.Instance.DispatchGameEvent(new SetLastGamePlayedEvent
                    {
                        childId = AccountService.Child.guid,
                        lastPlayedGame = GetSceneName(game)
                    });
                    
                    Notifications.Instance.DispatchGameEvent(new CountPlayMinigameEvent
                    {
                        childId = AccountService.Child.guid,
                        minigameName = game.SaveDataName,
                    });
                }

                // currentGame is set only once the scene callback runs, so a "BeginLoadScreen"
                // before then has nothing to unload.
                currentGame = game;

            }, 0f);
        }
        
        public static MiniGameIdentity GetIdentityFromPayload(object payload)
		{
			return GetIdentityFromPayload<MiniGameIdentity>(payload);
		}

		public static T GetIdentityFromPayload<T>(object payload) where T : MiniGameIdentity
		{
			var model = payload as GameModel<RalneLiaData, DradetoLevel>;
			if (model != null)
			{
				// A model payload whose identity is not a T throws InvalidCastException. Any
				// non-model payload returns null.
				return (T)model.GameData.GameIdentity;
			}

			return null;
		}

		public GameModel<RalneLiaData, DradetoLevel> CreateMiniGame(MiniGameIdentity gameIdentity)
		{
			RalneLiaData gameData = null;
			DradetoLevel level = null;

			// Exact type matching means an identity type not listed here falls to the default
			// branch. That branch builds data from a new, empty identity instead of the given one.
			if (gameIdentity.IsGameType<DinnerGameIdentity>())
			{
				gameData = new DinnerMusic.DinnerGameData(gameIdentity);
				level = new DinnerMusic.DinnerLevel();
			}
			else if (gameIdentity.IsGameType<CakeGameIdentity>())
			{
				gameData = new CakeGame.CakeGameData(gameIdentity);
				level = new CakeGame.CakeLevel();
			}
			else if(gameIdentity.IsGameType<TowerBuildingGameIdentity>())
			{
				gameData = new TowerBuildingGame.TowerBuildingGameData(gameIdentity);
				level = new TowerBuildingGame.TowerBuildingLevel();
			}
			else if(gameIdentity.IsGameType<ComicGameIdentity>())
			{
				gameData = new TowerBuildingGame.ComicGameData(gameIdentity);
				level = new ComicGame.ComicLevel();
			}
			else if(gameIdentity.IsGameType<MemoryGameIdentity>())
			{
				gameData = new MemoryGame.MemoryGameData(gameIdentity);
				level = new MemoryGame.MemoryGameLevel();
			}
			else if(gameIdentity.IsGameType<TrashGameIdentity>())
			{
				gameData = new TrashGame.TrashGameData(gameIdentity);
				level = new TrashGame.TrashGameLevel();
			}
			else if(gameIdentity.IsGameType<SafeGameIdentity>())
			{
				gameData = new SafeGame.SafeGameData(gameIdentity);
				level = new SafeGame.SafeLevel();
			}
			else if(gameIdentity.IsGameType<TurtleGameIdentity>())
			{
				gameData = new TurtleGame.TurtleGameData(gameIdentity);
				level = new CakeGame.TurtleLevel();
			}
			else
			{
				Debug.LogError("Game not defined. Creating default game");
				var gameId = ScriptableObject.CreateInstance<MiniGameIdentity>();
				gameData = new RalneLiaData(gameId);
				level = new DradetoLevel();
			}

			// Every game gets the same empty move commands and the same PrototypeLevel economy.
			var result = GameModel<RalneLiaData, DradetoLevel>.CreateGame(gameData, level, PrototypeLevel.PrototypeMoveCommands, PrototypeLevel.PrototypeEconomy);
			return result;
		}

		public string GetSceneName(MiniGameIdentity game)
		{
			if (game.IsGameType<DinnerGameIdentity>())
			{
				return "DinnerMusicGame";
			}
			else if (game.IsGameType<CakeGameIdentity>())
			{
				return "CakeGame";
			}
			else if (game.IsGameType<TowerBuildingGameIdentity>())
			{
				return "TowerBuildingGame";
			}
			else if (game.IsGameType<ComicGameIdentity>())
			{
				return "ComicGame";
			}
			else if (game.IsGameType<MemoryGameIdentity>())
			{
				return "MemoryGame";
			}
			else if (game.IsGameType<TrashGameIdentity>())
			{
				return "TrashGame";
			}
			else if (game.IsGameType<SafeGameIdentity>())
			{
				return "SafeGame";
			}
			else if (game.IsGameType<TurtleGameIdentity>())
			{
				return "TurtleGame";
			}

			// Unknown identity types get no scene name.
			return null;
		}
	}
}
