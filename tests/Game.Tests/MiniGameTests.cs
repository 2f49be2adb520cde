using System.Linq;
using System.Reflection;
using MidaVel.PopupMediator;
using RalneLia.MiniGameBase;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>Mini games started from the booted world map through MiniGameController, as a world-map button does.</summary>
    public class MiniGameTests : GameTest
    {
        static readonly string[] Games = { "MemoryGame", "CakeGame", "DinnerMusicGame", "ComicGame", "TurtleGame", "SafeGame" };
        readonly ITestOutputHelper output;
        public MiniGameTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Boots a returning player to the world map, with the Preload scene's list of games, and loads one.</summary>
        static MiniGameIdentity StartGame(string game, System.Action<Child> saved = null)
        {
            SaveReturningPlayer();
            BootToWorldMap();
            saved?.Invoke(AccountService.Child);
            var games = Games.Select(g => Resources.Load<MiniGameIdentity>("Minigames/" + g)).ToArray();
            typeof(MiniGameController).GetField("games", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(MiniGameController.Instance, games);
            var identity = games[System.Array.IndexOf(Games, game)];
            MiniGameController.LoadMinigame(identity);
            EngineLoop.RunUntil(() => ActiveScene == game && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            EngineLoop.RunSeconds(2f);
            return identity;
        }

        /// <summary>Errors other than sounds missing from the sound data (the sound data ships with the sound issue).</summary>
        static System.Collections.Generic.List<string> GameErrors => Errors.Where(e => !e.StartsWith("Could not play")).ToList();

        static bool IsOpen(string popup) => PopupMediator.Instance.ActivePopups.Any(p => p.name == popup);

        static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        static void Tap(string name)
        {
            EngineInput.Tap(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Last(g => g.name == name));
            EngineLoop.RunSeconds(2f);
        }

        static Child Child => AccountService.Child;

        void Dump()
        {
            foreach (var m in Debug.Messages) output.WriteLine(m.Key + ": " + m.Value);
            output.WriteLine("popups: " + string.Join(",", PopupMediator.Instance.ActivePopups.Select(p => p.name)));
        }

        [Fact]
        public void Memory_deals_pairs_matches_equal_cards_closes_others_and_ends_with_rewards()
        {
            StartGame("MemoryGame");
            int buns = Child.buns;
            Tap("playbutton");
            Assert.True(IsOpen("MiniGameModePopup"));
            Tap("mode 0");
            var controller = Object.FindObjectOfType<RalneLia.MemoryGame.MemoryGameController>();
            var level = Get<uint[,]>(controller, "level");
            var cards = Object.FindObjectsOfType<RalneLia.MemoryGame.MemoryCardItem>();
            Assert.Equal(6, cards.Length);
            uint Value(RalneLia.MemoryGame.MemoryCardItem c) { int i = Get<int>(c, "index"); return level[i / 2, i % 2]; }
            Assert.All(cards.GroupBy(Value), g => Assert.Equal(2, g.Count()));

            void Turn(RalneLia.MemoryGame.MemoryCardItem a, RalneLia.MemoryGame.MemoryCardItem b)
            {
                // A tap opens the card; its animator reports the open state (AnimationStateTrigger) once it has turned.
                a.OnClick(); a.AnimationStateEnter("open", null, default, 0);
                b.OnClick(); b.AnimationStateEnter("open", null, default, 0);
            }
            var first = cards.First();
            var other = cards.First(c => Value(c) != Value(first));
            Turn(first, other);
            foreach (var c in new[] { first, other }) { c.AnimationStateEnter("close", null, default, 0); c.AnimationStateExit("close", null, default, 0); }
            Assert.Empty(Get<System.Collections.IDictionary>(controller, "engagedCards"));

            EngineLoop.RunSeconds(13f);
            foreach (var pair in cards.GroupBy(Value)) Turn(pair.First(), pair.Last());
            EngineLoop.RunSeconds(2f);

            Assert.True(IsOpen("BunRewardPopup"));
            Assert.True(BunGenerator.BunsEarnedLastGame >= 2);
            Assert.Equal(buns + BunGenerator.BunsEarnedLastGame, Child.buns);
            Assert.True(KeyGenerator.KeyEarnedLastGame);
            Assert.Equal(1, Child.keys);
            Assert.Empty(GameErrors);
        }

        [Fact]
        public void The_shop_lists_owned_items_first_then_by_price_and_sells_for_buns()
        {
            StartGame("MemoryGame", child => { child.buns = 200; child.boughtItems = new[] { "memory_monsters" }; });
            var shelf = Object.FindObjectsOfType<IngameShopItemView>().Select(v => v.transform).OrderBy(t => t.GetSiblingIndex()).Select(t => t.name);
            Assert.Equal(new[] { "memory_animals", "memory_monsters", "memory_vehicles", "memory_space" }, shelf);
            Assert.Contains("memory_animals", Child.boughtItems);

            Tap("memory_vehicles");
            Tap("buyButton");
            Assert.Equal(50, Child.buns);
            Assert.Contains("memory_vehicles", Child.boughtItems);
            Assert.True(Resources.Load<IngameShopData>("Minigames/Shop/MemoryShop").data.Single(d => d.id == "memory_vehicles").isOwned);

            EngineLoop.RunSeconds(2f);
            PopupMediator.ClosePopup("PurchaseConfirmationPopup");
            EngineLoop.RunSeconds(2f);
            Tap("memory_space");
            Tap("insufficientFundsButton");
            Assert.True(IsOpen("InsufficientBunsPopup"));
            Assert.Equal(50, Child.buns);
            Assert.Empty(GameErrors);
        }

        [Fact]
        public void Eight_keys_open_the_safe_for_its_buns_and_return_to_the_last_game()
        {
            // The safe scene holds one key per keyhole.
            OnSceneLoaded("SafeGame", () => Set(Object.FindObjectOfType<SafeController>(), "keyAnimators",
                Enumerable.Range(0, 8).Select(i => new GameObject("key " + i).AddComponent<Animator>()).ToArray()));
            int buns = 0;
            StartGame("SafeGame", child => { child.keys = 8; child.keysInCurrentSafe = 7; child.lastPlayedGame = "MemoryGame"; buns = child.buns; });
            var safe = Object.FindObjectOfType<SafeController>();
            EngineLoop.RunSeconds(2f);
            // The safe's animator reports the door open and the rewards shown (animation events).
            safe.OnSafeOpened();
            EngineLoop.RunSeconds(1f);
            safe.OnSafeExit();
            EngineLoop.RunUntil(() => ActiveScene == "MemoryGame", 20f);

            Assert.Equal(buns + 500, Child.buns);
            Assert.Equal(1, Child.safesOpened);
            Assert.Equal(0, Child.keys);
            Assert.Equal(0, Child.keysInCurrentSafe);
            Assert.Equal("MemoryGame", ActiveScene);
            Assert.Empty(GameErrors);
        }

        /// <summary>Sets up what a scene holds beside its roots (lists of objects), once it has loaded.</summary>
        static void OnSceneLoaded(string name, System.Action setup)
            => UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == name) setup(); };

        static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

        [Fact]
        public void Cake_switches_tier_designs_is_smashed_and_restarts_with_the_shop()
        {
            // The cake scene's three tiers and two designs for them.
            RalneLia.CakeGame.CakeLayer[] tiers = null;
            var designs = Enumerable.Range(0, 2).Select(d =>
            {
                var p = ScriptableObject.CreateInstance<RalneLia.CakeGame.CakeLayerPackage>();
                p.LayerGraphics = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Cake/design" + d + "/" + i)).ToArray();
                return p;
            }).ToList();
            OnSceneLoaded("CakeGame", () =>
            {
                var selector = Object.FindObjectOfType<RalneLia.CakeGame.CakeLayerSelector>();
                tiers = Enumerable.Range(0, 3).Select(i => Object.Instantiate(Resources.Load<GameObject>("CakeLayer"), selector.transform).GetComponent<RalneLia.CakeGame.CakeLayer>()).ToArray();
                Set(selector, "cakeLayers", tiers);
                Set(selector, "availableLayerPackages", designs);
            });
            StartGame("CakeGame", child => child.levelPlayCount = new[] { new LevelPlayCount { gameName = "CakeGame", hasPlayed = true } });
            var selector = Object.FindObjectOfType<RalneLia.CakeGame.CakeLayerSelector>();
            Tap("playbutton");
            Assert.False(IsOpen("IngameShopPopup"));

            selector.NextLayer(1);
            Assert.Equal(designs[1].LayerGraphics[1], Get<SpriteRenderer>(tiers[1], "spriteRenderer").sprite);
            Assert.Equal(designs[0].LayerGraphics[0], Get<SpriteRenderer>(tiers[0], "spriteRenderer").sprite);

            var hammer = Object.Instantiate(Resources.Load<RalneLia.CakeGame.HammerDestruction>("HammerDestruction"));
            hammer.DestroyCake();
            EngineLoop.RunSeconds(0.5f);
            // The hammer's animation reports its hit, its end and the flat cake gone.
            hammer.HammerSmashDown();
            hammer.HammerSmashDone();
            hammer.FlatCakeRemoved();
            EngineLoop.RunSeconds(4f);
            Assert.True(IsOpen("IngameShopPopup"));
            Assert.Empty(GameErrors);
        }

        [Fact]
        public void The_back_button_ends_a_running_game_and_leaves_for_the_world_map()
        {
            StartGame("TurtleGame");
            Assert.True(IsOpen("TurtleGameShopPopup"));
            Tap("playbutton");
            Object.FindObjectOfType<BackButton>().BackButtonClicked();
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 10f);
            Assert.Equal("WorldMap", ActiveScene);
            Assert.False(Object.FindObjectOfType<GameControllerBase>() != null);
            Assert.Empty(GameErrors);
        }
    }
}
