using System.Linq;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The world map as the game opens it for a returning player.</summary>
    public class WorldMapTests : GameTest
    {
        static GameObject Named(string name) => Find<Transform>(name).gameObject;

        static bool Plays(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

        [Fact]
        public void The_map_shows_the_game_buttons_and_the_buns_widget_counts_the_child_s_buns()
        {
            SaveReturningPlayer();
            BootToWorldMap();

            var games = Object.FindObjectsOfType<WorldmapMinigameButton>().Select(b => b.MinigameIdentity.name).OrderBy(n => n);
            Assert.Equal(new[] { "CakeGame", "ComicGame", "DinnerMusicGame", "MemoryGame", "TowerBuildingGame", "TrashGame", "TurtleGame" }, games);
            var label = Find<TextMeshProUGUI>("countLabel");
            Assert.Equal("1.000", label.text);
            Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget { getCount = () => 1234 });
            Assert.Equal("1.234", label.text);
            Assert.Empty(Errors);
        }

        [Fact]
        public void A_tap_on_a_game_button_loads_that_game_but_goes_to_a_popup_open_over_it()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            object requested = null;
            Notifications.Instance.Register("RequestLoadMinigame", p => requested = p);
            var comics = Find<WorldmapMinigameButton>("ComicGame");
            EngineInput.Tap(Named("settingsButton"));
            EngineLoop.RunSeconds(1.5f);

            EngineInput.Tap(comics.gameObject);
            Assert.Null(requested);
            EngineInput.Tap(Named("closeButton"));
            EngineLoop.RunSeconds(1.5f);
            EngineInput.Tap(comics.gameObject);

            Assert.Same(comics.MinigameIdentity, requested);
        }

        [Fact]
        public void Back_from_a_game_the_map_is_scrolled_to_that_game_s_button()
        {
            SaveReturningPlayer();
            PVStorage.SetString("lastGamePlayed", "TurtleGame");
            BootToWorldMap();

            Assert.Equal(0f, Find<Transform>("TurtleGame").position.x, 2);
        }

        [Fact]
        public void Dragging_the_map_moves_its_layers_by_their_depth_and_clicks_no_button()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            object requested = null;
            Notifications.Instance.Register("RequestLoadMinigame", p => requested = p);
            Transform map = Find<Transform>("Map"), sky = Find<Transform>("Sky");
            float mapStart = map.position.x, skyStart = sky.position.x;

            // From the comic game's button, 200 of the screen's 1920 pixels to the right.
            EngineInput.Drag(new Vector2(960, 560), new Vector2(1160, 560));

            Assert.Equal(200f / 1920 * Camera.main.orthographicSize * 2 * 16 / 9, map.position.x - mapStart, 2);
            Assert.InRange(sky.position.x - skyStart, 0.1f, (map.position.x - mapStart) / 2);
            Assert.Null(requested);
        }

        [Fact]
        public void A_tap_on_Dradeto_plays_a_hint_and_he_talks_until_it_ends()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            var animator = Find<Animator>("dradetoAnimator");

            EngineInput.Tap(Named("dradeto"));

            Assert.True(Plays("dradeto_hint"));
            Assert.True(animator.GetBool("Talking"));
            EngineLoop.RunSeconds(1.2f);
            Assert.False(animator.GetBool("Talking"));
        }

        [Fact]
        public void With_sound_off_a_tap_on_Dradeto_opens_the_settings()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            Notifications.Instance.Dispatch("ToggleSound", false);

            EngineInput.Tap(Named("dradeto"));

            Assert.False(Plays("dradeto_hint"));
            Assert.Contains(PopupMediator.Instance.ActivePopups, p => p.name == "SettingsPopup");
        }

        [Fact]
        public void The_intro_video_mutes_the_music_while_it_plays_and_restores_the_setting()
        {
            SaveReturningPlayer();
            BootToWorldMap();

            EngineInput.Tap(Named("introVideoButton"));

            Assert.NotNull(Object.FindObjectOfType<IntroVideoPlayer>());
            Assert.False(Plays("IngameLoop"));
            EngineLoop.RunSeconds(1.5f);
            Assert.Null(Object.FindObjectOfType<IntroVideoPlayer>());
            Assert.True(Plays("IngameLoop"));
            Assert.True(BackendAdapter.Instance.GetPlayer().music);
        }
    }
}
