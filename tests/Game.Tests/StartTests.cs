/*
 * Boot-level checks for a returning player: the game is saved by SaveReturningPlayer, started
 * through EngineLoop (mostly via BootToWorldMap), and then judged by its active scene, PVStorage
 * entries, backend objects and the logged Errors. A restart is simulated with EngineLoop.Reset
 * followed by another boot. The child-event test relies on player data written before the reset
 * being read back by the second boot. The cache test relies on storage keys written before the
 * boot being seen by it.
 */
using System.Linq;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// A clean boot must leave a non-empty stored auth token, a valid user token in
        /// IdentityBackend and nothing in Errors.
        /// </summary>
        [Fact]
        public void A_returning_player_boots_through_device_login_to_the_world_map()
        {
            SaveReturningPlayer();
            BootToWorldMap();

            Assert.Equal("WorldMap", ActiveScene);
            Assert.False(string.IsNullOrEmpty(PVStorage.GetString("PVPlugin.AuthToken")));
            Assert.True(IdentityBackend.Instance.UserToken.IsValid());
            Assert.Empty(Errors);

            // A stored token that no longer parses gives way to a new device token.
            EngineLoop.Reset();
            PVStorage.SetString("PVPlugin.AuthToken", "not-a-token");
            BootToWorldMap();
            Assert.True(IdentityBackend.Instance.UserToken.IsValid());
        }

        [Fact]
        public void A_child_event_changes_the_saved_player_and_is_there_after_a_restart()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            // The child starts at 40 buns and the earn event below adds 2, so the reloaded child
            // must hold 42.
            var child = new Child { buns = 40 };
            child.profileData.name = "Alma";
            Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = child });
            Notifications.Instance.DispatchGameEvent(new EarnBunsEvent { childId = child.guid, buns = 2 });

            EngineLoop.Reset();
            BootToWorldMap();

            // Single fails if the guid is missing or saved more than once, so duplicates after the
            // restart are caught too.
            var saved = BackendAdapter.Instance.GetPlayer().childs.Single(c => c.guid == child.guid);
            Assert.Equal((child.guid, "Alma", 42), (saved.guid, saved.profileData.name, saved.buns));
        }

        [Fact]
        public void A_seventh_child_is_refused_and_the_game_event_that_throws_changes_nothing()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            // Seven add events are sent, yet the count must stay at six, and the refused event
            // must log "AddChildEvent failed".
            for (int i = 0; i < 7; i++)
                Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            Assert.Equal(6, BackendAdapter.Instance.GetPlayer().childs.Length);
            Assert.Contains(Errors, e => e.Contains("AddChildEvent failed"));
        }

        [Fact]
        public void A_version_below_the_required_one_stays_at_the_update_message()
        {
            SaveReturningPlayer();
            // The version is lowered for this test only. The finally block restores "1.0.0" even
            // if booting throws, so later tests in the same process boot normally.
            EngineSettings.Version = "0.0.0";
            try
            {
                EngineLoop.Boot("Preload");
                EngineLoop.RunSeconds(10f);
            }
            finally
            {
                EngineSettings.Version = "1.0.0";
            }

            // The game must not leave Preload, and the only open popup must be the update message.
            Assert.Equal("Preload", ActiveScene);
            Assert.Equal(new[] { "DradetoMessagePopup" }, MidaVel.PopupMediator.PopupMediator.Instance.ActivePopups.Select(p => p.name));
        }

        [Fact]
        public void A_cached_resource_is_used_until_it_is_as_old_as_the_cache_interval_then_it_comes_from_the_server()
        {
            SaveReturningPlayer();
            // Two cache entries straddle the expiry boundary; the "-1.0.0" key suffix matches the
            // version the other tests boot with.
            var now = PVSettings.getTime();
            PVStorage.SetString("PVPlugin.cache.gameSettings-1.0.0", "{\"bilkajagtenTries\":7}");
            // This entry is 60 units younger than the interval. With interval 3600 and now 10000,
            // it is stamped 6460 and is 3540 old, so the cached value 7 must be used.
            PVStorage.SetInt("PVPlugin.timestamp.gameSettings-1.0.0", now - PVSettings.CacheUpdateInterval + 60);
            PVStorage.SetString("PVPlugin.cache.links-1.0.0", "{\"faq\":\"https://old.example/faq\"}");
            // This entry is exactly one interval old (stamped 6400 in the example), so reaching
            // the interval already counts as stale and the link must come from the server.
            PVStorage.SetInt("PVPlugin.timestamp.links-1.0.0", now - PVSettings.CacheUpdateInterval);
            BootToWorldMap();

            Assert.Equal(7, BackendAdapter.Instance.GetGameSettings().bilkajagtenTries);
            Assert.Equal("https://new.midavel.com/faq/?application_id=5&lang=da", BackendAdapter.Instance.GetObjectData<PlatformLinks>("links").faq);
        }
    }
}
