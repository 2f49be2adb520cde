/*
 * Each test boots a saved returning player to the world map in its constructor, then checks audio
 * by scanning every AudioSource for a playing clip with a given name. One test mutes sound and
 * music through the settings toggles, then checks the player's flags, the saved cache and that a
 * muted sound event finishes at once, before switching both back on. The other checks the
 * popup-open sound and the button sound played by a close.
 */
using System.Linq;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's SoundManager (from the Preload scene) on the world map.</summary>
    public class SoundTests : GameTest
    {
        public SoundTests()
        {
            SaveReturningPlayer();
            BootToWorldMap();
        }

        /// <summary>
        /// Null clips are skipped, so the name check never reads a missing clip.
        /// </summary>
        static bool Plays(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);

        /// <summary>
        /// Takes the last Transform with that name; LINQ's Last throws if there is none.
        /// </summary>
        static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().Last(t => t.name == name).gameObject;

        [Fact]
        public void The_settings_toggles_mute_sounds_and_music_save_it_and_turn_them_back_on()
        {
            EngineInput.Tap(Named("settingsButton"));
            EngineLoop.RunSeconds(1.1f);
            // This one player reference is read after each pair of taps, so both assertions see
            // the toggles' changes.
            var player = BackendAdapter.Instance.GetPlayer();

            EngineInput.Tap(Named("soundToggle"));
            EngineInput.Tap(Named("musicToggle"));
            SoundManager.Instance.PlaySound("CoinPling");
            Assert.Equal((false, false), (player.sound, player.music));
            Assert.False(Plays("CoinPling") || Plays("IngameLoop"));
            Assert.Contains("\"sound\":false", PVStorage.GetString("PVPlugin.cache.player-1.0.0"));
            // Muted, a sound event plays nothing and is done at once.
            bool done = false;
            Resources.Load<SoundEvent>("Sounds/DradetoHint").Post(() => done = true);
            EngineLoop.RunFrames(1);
            Assert.True(done);

            EngineInput.Tap(Named("soundToggle"));
            EngineInput.Tap(Named("musicToggle"));
            SoundManager.Instance.PlaySound("CoinPling");
            Assert.Equal((true, true), (player.sound, player.music));
            Assert.True(Plays("CoinPling") && Plays("IngameLoop"));
        }

        [Fact]
        public void Opening_a_popup_plays_its_sound_and_a_close_button_the_button_sound()
        {
            PopupMediator.OpenPopup("SettingsPopup");
            Assert.True(Plays("PopupIn"));

            EngineLoop.RunSeconds(1.1f);
            // ButtonClick is silent here, so the assertion after the dispatch shows the close
            // itself played it.
            Assert.False(Plays("ButtonClick"));
            Notifications.Instance.Dispatch("ClosePopup");
            Assert.True(Plays("ButtonClick"));
        }
    }
}
