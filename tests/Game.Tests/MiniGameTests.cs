/*
 * Plays each mini game end to end from the world map. StartGame saves a returning player, boots,
 * lets a test change the loaded child, wraps the game event handler so events land in this test's
 * list while still reaching the earlier handler, then taps the game's map button and waits for its
 * scene. Tests then act through Tap, which finds objects by path ending and advances game time,
 * and they read private fields with Get to check the games' inner state. Game time moves only
 * inside EngineLoop calls, so the seconds each step runs decide which animations and scene changes
 * have finished by the next assert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalveRa.Interfaces;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Mini games started from the booted world map by a tap on their button, played through their scenes' data.</summary>
    public class MiniGameTests : GameTest
    {
        /// <summary>
        /// Filled by the handler that StartGame installs, so it holds only events dispatched after
        /// boot; xUnit makes a new instance for each test, so the list starts empty every time.
        /// </summary>
        readonly List<IGameEvent> events = new List<IGameEvent>();

        /// <summary>Boots a returning player (as <paramref name="saved"/> leaves them) to the world map and taps the game's button.</summary>
        void StartGame(string game, System.Action<Child> saved = null)
        {
            // The save must come before boot, because the boot reads it to decide that the login
            // flow is already done.
            SaveReturningPlayer();
            BootToWorldMap();
            // Runs after boot on the loaded child, so changes such as seven keys are in place
            // before the game starts and before any reward is counted.
            saved?.Invoke(Child);
            // The current handler is captured first so the wrapper can still forward each event to
            // it; without that, the backend would no longer see events during the test.
            var backend = Notifications.Instance.GameEventHandler;
            Notifications.Instance.GameEventHandler = e => { events.Add(e); backend(e); };
            EngineInput.Tap(Find<WorldmapMinigameButton>(game).gameObject);
            WaitForScene(game);
        }

        static void WaitForScene(string game)
        {
            // Waits for two things: the game's scene is active and the LoadScreen scene is gone.
            // It gives up after 30 s of game time. The extra 2 s then let the scene's opening
            // popups and animations settle.
            EngineLoop.RunUntil(() => ActiveScene == game && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            EngineLoop.RunSeconds(2f);
        }

        /// <summary>
        /// Read anew on every use, so it follows AccountService if the current child object is
        /// replaced.
        /// </summary>
        static Child Child => AccountService.Child;

        /// <summary>
        /// Matches popups by object name, so any open popup of that name counts.
        /// </summary>
        static bool IsOpen(string popup) => PopupMediator.Instance.ActivePopups.Any(p => p.name == popup);

        /// <summary>
        /// Looks the field up by name, public or not, on the object's own runtime type; a
        /// misspelled name makes GetField return null and the call fails.
        /// </summary>
        static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        /// <summary>
        /// Builds the slash path from the root down, for example a close button under
        /// BunRewardPopup under a canvas gives "Canvas/BunRewardPopup/closeButton".
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>Taps the active object of that name or path end (the last made) and lets 2 s of game time pass.</summary>
        static void Tap(string name, float seconds = 2f)
        {
            // A slash is put before both sides, so name matches whole path segments only. For
            // example "/Canvas/BunRewardPopup/closeButton" ends with
            // "/BunRewardPopup/closeButton", but "closeButton" does not match an object named
            // "xcloseButton". FindObjectsOfType returns active objects only, and Last fails when
            // nothing matches.
            EngineInput.Tap(Object.FindObjectsOfType<Transform>().Last(t => ("/" + PathOf(t)).EndsWith("/" + name)).gameObject);
            EngineLoop.RunSeconds(seconds);
        }

        [Fact]
        public void Memory_deals_pairs_matches_equal_cards_closes_others_ends_with_rewards_and_the_eighth_key_opens_the_safe()
        {
            int buns = 0;
            // Seven keys in the current safe means this play's key is the eighth; the bun count is
            // taken here so later asserts can add to it.
            StartGame("MemoryGame", child => { child.keys = 7; child.keysInCurrentSafe = 7; buns = child.buns; });
            Tap("playbutton");
            Assert.True(IsOpen("MiniGameModePopup"));
            Tap("mode 0");
            var controller = Object.FindObjectOfType<RalneLia.MemoryGame.MemoryGameController>();
            // Value maps card index i to row i / 2 and column i % 2 of this grid; for example
            // index 5 reads level[2, 1], and the six cards span rows 0 to 2.
            var level = Get<uint[,]>(controller, "level");
            var cards = Object.FindObjectsOfType<RalneLia.MemoryGame.MemoryCardItem>();
            Assert.Equal(6, cards.Length);
            uint Value(RalneLia.MemoryGame.MemoryCardItem c) { int i = Get<int>(c, "index"); return level[i / 2, i % 2]; }
            // Grouping by value and requiring two per group proves the deal is three pairs.
            Assert.All(cards.GroupBy(Value), g => Assert.Equal(2, g.Count()));

            // On a 4:3 screen the camera shows the whole width of the 17.78 wide background.
            EngineSettings.ScreenWidth = 1440;
            // The finally puts the width back even when the assert fails, and the frame after it
            // lets the camera adjust again before the cards are tapped.
            try { EngineLoop.RunFrames(1); Assert.Equal(17.78f, Object.FindObjectOfType<BackgroundGameCamera>().CameraWidth, 2); }
            finally { EngineSettings.ScreenWidth = 1920; }
            EngineLoop.RunFrames(1);

            // Two different cards turn and close again (their animator's states report it).
            var first = cards.First();
            // Picking a card of another value makes the two taps a mismatch, so both cards must
            // close again.
            var other = cards.First(c => Value(c) != Value(first));
            EngineInput.Tap(first.gameObject);
            EngineInput.Tap(other.gameObject);
            EngineLoop.RunSeconds(2f);
            // Empty after 2 s means both cards have turned back and the controller no longer holds
            // either one as turned.
            Assert.Empty(Get<System.Collections.IDictionary>(controller, "engagedCards"));

            EngineLoop.RunSeconds(13f);
            // Taps both cards of each pair, one second apart between pairs, so every pair matches
            // in turn and the game ends.
            foreach (var pair in cards.GroupBy(Value)) { EngineInput.Tap(pair.First().gameObject); EngineInput.Tap(pair.Last().gameObject); EngineLoop.RunSeconds(1f); }
            EngineLoop.RunSeconds(2f);
            Assert.True(IsOpen("BunRewardPopup"));
            int earned = BunGenerator.BunsEarnedLastGame;
            // The prior bun count plus at least two earned must equal the balance, and the eighth
            // key has been given.
            Assert.True(earned >= 2);
            Assert.Equal(buns + earned, Child.buns);
            Assert.Equal(8, Child.keys);

            // The first play's key: its popup leads to the safe, which opens for its buns and returns to the game.
            Tap("BunRewardPopup/closeButton");
            // The shop opens once the reward popup is closed; the key popup is then closed as
            // well, which leads into the safe scene.
            Assert.True(IsOpen("IngameShopPopup"));
            Tap("NewKeyPopup/closeButton");
            WaitForScene("SafeGame");
            // The safe scene switches back to the game by itself; 20 s of game time is the limit
            // for that.
            EngineLoop.RunUntil(() => ActiveScene == "MemoryGame", 20f);
            // Opening the first safe adds 500 buns and empties both key counters.
            Assert.Equal(buns + earned + 500, Child.buns);
            Assert.Equal(1, Child.safesOpened);
            Assert.Equal(0, Child.keys);
            Assert.Equal(0, Child.keysInCurrentSafe);
            Assert.Empty(Errors);
        }

        [Fact]
        public void Memory_turns_no_third_card_while_two_are_turning()
        {
            StartGame("MemoryGame");
            Tap("playbutton");
            Tap("mode 0");
            var controller = Object.FindObjectOfType<RalneLia.MemoryGame.MemoryGameController>();
            // Three taps go in before any frame runs, so the third lands while the first two are
            // still turning; the controller must hold only two.
            foreach (var card in Object.FindObjectsOfType<RalneLia.MemoryGame.MemoryCardItem>().Take(3)) EngineInput.Tap(card.gameObject, false);
            EngineLoop.RunFrames(3);
            Assert.Equal(2, Get<System.Collections.IDictionary>(controller, "engagedCards").Count);
        }

        [Fact]
        public void The_shop_lists_owned_items_first_then_by_price_and_sells_for_buns()
        {
            // Only the monsters set is owned on purpose here; the asserts show the animals set
            // also ends up owned, and 200 buns is enough for one purchase.
            StartGame("MemoryGame", child => { child.buns = 200; child.boughtItems = new[] { "memory_monsters" }; });
            var shelf = Object.FindObjectsOfType<IngameShopItemView>().Select(v => v.transform).OrderBy(t => t.GetSiblingIndex()).Select(t => t.name);
            // Owned items come first (animals, monsters), then the rest in price order, which is
            // read from their sibling order in the shelf.
            Assert.Equal(new[] { "memory_animals", "memory_monsters", "memory_vehicles", "memory_space" }, shelf);
            Assert.Contains("memory_animals", Child.boughtItems);

            Tap("memory_vehicles");
            Tap("buyButton");
            // Buying the vehicles set takes the balance from 200 to 50, and the counter label
            // shows the same value.
            Assert.Equal(50, Child.buns);
            Assert.Equal("50", Find<TMPro.TextMeshProUGUI>("countLabel").text);
            Assert.Contains("memory_vehicles", Child.boughtItems);
            // The purchase is also marked on the loaded shop data asset itself, not only in the
            // child's list.
            Assert.True(Resources.Load<IngameShopData>("Minigames/Shop/MemoryShop").data.Single(d => d.id == "memory_vehicles").isOwned);

            Tap("PurchaseConfirmationPopup/closeButton");
            Tap("memory_space");
            // With 50 buns the space set can't be afforded, so the confirm button is hidden and
            // the insufficient-funds button replaces it.
            Assert.False(Get<PopupButton>(Object.FindObjectOfType<PrePurchaseConfirmationPopup>(), "confirmButton").gameObject.activeInHierarchy);
            Tap("insufficientFundsButton");
            Assert.True(IsOpen("InsufficientBunsPopup"));
            // Opening the insufficient-buns popup leaves the balance at 50.
            Assert.Equal(50, Child.buns);
            Assert.Empty(Errors);
        }

        [Fact]
        public void Cake_tiers_switch_design_toppings_go_on_the_cake_the_hammer_smashes_it_and_the_game_restarts_with_the_shop()
        {
            StartGame("CakeGame");
            Tap("playbutton");
            var tier = Find<RalneLia.CakeGame.CakeLayer>("layer1");
            // LayerGraphics is indexed by tier number, so index 1 is tier layer1's sprite in each
            // design.
            var designs = new[] { "Plain", "Chocolate" }.Select(d => Resources.Load<RalneLia.CakeGame.CakeLayerPackage>("Minigames/Cake/Tiers/" + d)).ToArray();
            Assert.Same(designs[0].LayerGraphics[1], tier.GetComponent<SpriteRenderer>().sprite);
            Tap("nextTier1");
            Assert.Same(designs[1].LayerGraphics[1], tier.GetComponent<SpriteRenderer>().sprite);
            // Switching tier 1 to the second design leaves tier 0 on the first design.
            Assert.Same(designs[0].LayerGraphics[0], Find<SpriteRenderer>("layer0").sprite);

            EngineInput.Drag(Find<Transform>("Candle(Clone)").gameObject, Find<Transform>("layer0").gameObject);
            // Dropping the candle on a tier makes the cake item a child of that tier's object.
            Assert.Equal("layer0", Object.FindObjectOfType<RalneLia.CakeGame.CakeItem>().transform.parent.name);

            // 6 s lets the smash finish; after it no cake item is left and the reward popup is
            // open.
            Tap("hammerButton", 6f);
            Assert.Null(Object.FindObjectOfType<RalneLia.CakeGame.CakeItem>());
            Assert.True(IsOpen("BunRewardPopup"));
            Tap("BunRewardPopup/closeButton");
            Assert.True(IsOpen("IngameShopPopup"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void Cake_the_camera_button_saves_a_photo_of_the_decorated_cake_to_the_gallery_and_the_frame_s_close_brings_the_buttons_back()
        {
            StartGame("CakeGame");
            Tap("playbutton");
            EngineInput.Drag(Find<Transform>("Candle(Clone)").gameObject, Find<Transform>("layer0").gameObject);
            var backButton = Find<Transform>("BackButton").gameObject;
            Tap("cameraButton");
            // Exactly one image has been saved, under a name with this prefix, and the back button
            // is hidden while the photo frame is shown.
            Assert.StartsWith("Dradeto/Cake_", Assert.Single(NativeGallery.StandIn.Saved));
            Assert.False(backButton.activeSelf);

            Tap("CakeGameFrame(Clone)/closeButton");
            // Closing the frame destroys it and shows the back button again.
            Assert.Null(GameObject.Find("CakeGameFrame(Clone)"));
            Assert.True(backButton.activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void Dinner_feeding_sets_a_voice_a_key_plays_its_note_and_the_recorder_plays_back_what_it_recorded()
        {
            StartGame("DinnerMusicGame");
            Tap("playbutton");
            var singer = Find<RalneLia.DinnerMusic.DinnerCharacter>("character1");
            var voice = singer.GetComponent<AudioSource>();
            EngineInput.Drag(Find<Transform>("Broccoli(Clone)").gameObject, singer.gameObject);
            // Feeding broccoli sets this character's voice type, and the audio source's clip
            // becomes the matching note clip.
            Assert.Equal(DinnerItem.CharacterVoiceType.Fart, singer.VoiceType);
            Assert.Same(Resources.Load<AudioClip>("Minigames/Dinner/Fart/D"), voice.clip);

            var played = new List<string>();
            RalneLia.DinnerMusic.DinnerCharacter.OnCharacterNoteDown += c => played.Add(c.name);
            Tap("recordButton");
            // The hold lasts 0.5 s while recording; at 0.2 s into it the voice is playing.
            EngineInput.Hold(singer.gameObject, 0.5f, false);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(voice.isPlaying);
            EngineLoop.RunSeconds(1f);
            Tap("character0");
            Tap("recordButton");
            // Cleared so that only notes played back from the recording are counted.
            played.Clear();
            Tap("playbackButton", 4f);
            // The first two notes played back are the two recorded taps, in the order they were
            // tapped.
            Assert.Equal(new[] { "character1", "character0" }, played.Take(2));
            Assert.Empty(Errors);
        }

        [Fact]
        public void Comics_the_bookcase_lists_the_sheet_s_comics_and_one_read_to_its_end_is_recorded_read()
        {
            StartGame("ComicGame");
            // Sorted by the number shown on each book, so indices follow the bookcase's numbering.
            var books = Object.FindObjectsOfType<ComicBook>().OrderBy(b => Get<TMPro.TextMeshPro>(b, "comicNumber").text).ToArray();
            Assert.Equal(new[] { "comic1.mp4", "comic2.mp4", "comic3.mp4" }, books.Select(b => ComicBook.GetComicKey(Get<string>(b, "videoUrl"))));

            EngineInput.Tap(books[1].gameObject);
            // 4 s is enough for the comic to play to its end, which records it as read.
            EngineLoop.RunSeconds(4f);
            var url = Get<string>(books[1], "videoUrl");
            Assert.Contains(events, e => e is ReadComicEvent r && r.comicUrl == url);
            // readComics holds exactly this comic's url, the check mark shows on this book only,
            // and a ReadComicEvent carried the same url.
            Assert.Equal(new[] { url }, Child.readComics);
            Assert.True(Get<GameObject>(books[1], "checkMark").activeSelf);
            Assert.False(Get<GameObject>(books[0], "checkMark").activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void Comics_the_close_button_stops_a_comic_before_its_end_and_a_downloaded_comic_is_deleted_after_confirming()
        {
            StartGame("ComicGame");
            var book = Object.FindObjectsOfType<ComicBook>().First();
            var url = Get<string>(book, "videoUrl");
            var reader = Find<GameTemplate.VideoPlayer.VideoPlayer>("comicReader").gameObject;
            EngineInput.Tap(book.gameObject);
            // Closing after 0.5 s stops the comic before its end, so the reader is hidden and no
            // comic is recorded as read.
            EngineLoop.RunSeconds(0.5f);
            Tap("closeButton");
            Assert.False(reader.activeSelf);
            Assert.Empty(Child.readComics);

            // A stored key under the comic's name marks it as downloaded; confirming the delete
            // removes that key.
            Assert.True(PVStorage.HasKey(ComicBook.GetComicKey(url)));
            Tap("deleteButton");
            Assert.True(IsOpen("ComicConfirmDeletePopup"));
            Tap("confirmButton");
            Assert.False(PVStorage.HasKey(ComicBook.GetComicKey(url)));
            Assert.False(Get<GameObject>(book, "deleteButton").activeSelf);
            // The cover is dimmed to 0.4 alpha and the delete button is hidden once the comic's
            // download is gone.
            Assert.Equal(0.4f, Get<SpriteRenderer>(book, "bookCover").color.a, 3);
            Assert.Empty(Errors);
        }

        [Fact]
        public void The_shop_button_in_a_game_reopens_its_shop()
        {
            StartGame("DinnerMusicGame");
            Tap("playbutton");
            // The shop is closed once play has started, so the open shop seen next can only come
            // from the widget tap.
            Assert.False(IsOpen("IngameShopPopup"));
            Tap("InGameShopWidget");
            Assert.True(IsOpen("IngameShopPopup"));
        }

        [Fact]
        public void The_last_safe_shows_the_keys_in_it_and_the_progression_pays_and_returns_to_the_game()
        {
            int buns = 0;
            // Two safes already opened makes this the third safe, and seven keys means the hammer
            // round gives the eighth.
            StartGame("CakeGame", child => { child.keys = 7; child.keysInCurrentSafe = 7; child.safesOpened = 2; buns = child.buns; });
            Tap("playbutton");
            Tap("hammerButton", 6f);
            // No time is run after this tap; the wait that follows runs until the safe scene is
            // active and the load screen is gone.
            Tap("NewKeyPopup/closeButton", 0f);
            EngineLoop.RunUntil(() => ActiveScene == "SafeGame" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            EngineLoop.RunFrames(2);
            var keys = Get<Animator[]>(Object.FindObjectOfType<SafeController>(), "keyAnimators");
            // Seven of the safe's key animators are active; the third icon still shows a closed
            // gem.
            Assert.Equal(7, keys.Count(k => k.gameObject.activeSelf));
            string Look(SafeIconController icon, string part) => icon.transform.Find(part).GetComponent<UnityEngine.UI.Image>().sprite.name;
            var icons = Object.FindObjectsOfType<SafeIconController>().OrderBy(i => i.name).Select(i => Look(i, "safe") + "/" + Look(i, "gem"));
            // Icons sorted by name: the two earlier safes show as opened and the third is not yet
            // opened.
            Assert.Equal(new[] { "SafeUnlocked/GemOpened", "SafeUnlocked/GemOpened", "SafeUnlocked/GemClosed" }, icons);

            EngineLoop.RunUntil(() => ActiveScene == "CakeGame", 20f);
            // The third safe pays 1000 buns, where the first paid 500, and the count of safes
            // opened becomes 3.
            Assert.Equal(buns + 1000, Child.buns);
            Assert.Equal(3, Child.safesOpened);
            Assert.Empty(Errors);
        }

        [Fact]
        public void The_turtle_comes_down_on_the_ground_that_follows_it_the_camera_follows_and_a_tap_launches_it_again()
        {
            StartGame("TurtleGame");
            var turtle = Object.FindObjectOfType<TurtleController>().transform;
            var ground = Find<BoxCollider2D>("ground");
            for (int launch = 0; launch < 2; launch++)
            {
                // A tap (here the shop's play button, then the camera) launches the turtle 2 s later from where it began.
                Tap(launch == 0 ? "playbutton" : "Camera", 2.1f);
                Assert.InRange(turtle.position.x, 0f, 3f);
                EngineLoop.RunSeconds(8f);
                // It rests on the ground's top, which the predicted landing has brought under it.
                Assert.Equal(ground.bounds.max.y + 0.5f, turtle.position.y, 3);
                Assert.InRange(turtle.position.x, ground.bounds.min.x, ground.bounds.max.x);
                Assert.True(turtle.position.x > 5f);
                // The camera's x matches the turtle's, and one of the three tiles lies under the
                // turtle's position.
                Assert.Equal(turtle.position.x, Camera.main.transform.position.x, 3);
                Assert.Contains(new[] { "tile0", "tile1", "tile2" }.Select(Find<SpriteRenderer>), tile => tile.bounds.min.x <= turtle.position.x && turtle.position.x <= tile.bounds.max.x);
            }
            Assert.Empty(Errors);
        }

        [Fact]
        public void The_turtle_launches_and_the_back_button_ends_its_game_shows_its_key_and_the_safe_s_back_button_leaves_for_the_map()
        {
            StartGame("TurtleGame");
            var turtle = Object.FindObjectOfType<TurtleController>();
            var start = turtle.transform.position;
            // The game opens on its own shop popup, whose play button starts the first launch.
            Assert.True(IsOpen("TurtleGameShopPopup"));
            Tap("playbutton", 4f);
            Assert.NotEqual(start, turtle.transform.position);
            EngineLoop.RunSeconds(10f);

            Tap("BackButton");
            // Leaving through the back button sends an aborted event for this game and still shows
            // the bun reward.
            Assert.Contains(events, e => e is RalneLia.Tracking.MiniGameAborted a && a.gameIdentity == "TurtleGame");
            Assert.True(IsOpen("BunRewardPopup"));
            Tap("BunRewardPopup/closeButton");
            Tap("NewKeyPopup/closeButton", 0f);
            // Left before the safe has shown its key and gone back to the game by itself.
            EngineLoop.RunUntil(() => ActiveScene == "SafeGame" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            // The safe's back button leaves for the world map before the safe has switched back to
            // the game by itself.
            Tap("BackButton");
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 10f);
            Assert.Equal("WorldMap", ActiveScene);
            Assert.Empty(Errors);
        }
    }
}
