using System;
using System.Collections.Generic;
using System.Linq;
using JalveRa;
using JalveRa.Events;
using JalveRa.Interfaces;
using MidaVel.Plugin.LitJson;
using MidaVel.Plugin.SignupWizard_2_0;
using Xunit;

namespace Game.Tests
{
    public class JsonTests : EngineTest
    {
        [Fact]
        public void Player_with_children_saved_by_the_DataStore_reads_back_equal()
        {
            var player = new Player { v = 7, synctime = 12345678901, childs = new[] { new Child(), new Child { buns = 5 } } };
            player.inventory["hat"] = 2;
            player.iapPurchasses.CakePackTier3 = true;
            player.childs[0].profileData.name = "Ann";
            player.childs[0].highscores["cake"] = new Dictionary<string, object> { { "best", 40 }, { "runs", new List<object> { 1, "x" } } };
            player.childs[1].miniGamePlayCount["memory"] = 3;

            string json = new DataStore(player).GetAllData();
            // ResourceHelper maps the saved player back by its resource type, type first.
            var loaded = (Player)JsonMapper.ToObject(typeof(Player), json);

            Assert.Equal(json, JsonMapper.ToJson(loaded));
            Assert.Equal(player.childs.Select(c => c.guid), loaded.childs.Select(c => c.guid));
            var cake = (Dictionary<string, object>)loaded.childs[0].highscores["cake"];
            Assert.Equal(40, (int)cake["best"]);
            Assert.Equal(12345678901, loaded.synctime);
        }

        [Fact]
        public void Player_event_export_nests_the_event_and_leaves_out_ignored_members()
        {
            LitJsonEventExtensions.Initialize();
            var evt = new SetMusicPlayerEvent { playMusic = true, Receiver = new EventReceiver { PlayerId = "p2" } };

            JsonData sent = JsonMapper.ToObject(JsonMapper.ToJson(new PlayerEventWrapper(evt, "1.0.0", "p1", 99)));

            Assert.Equal("PLAYER", (string)sent["type"]);
            Assert.Equal("p2", (string)sent["receiver"]["PlayerId"]);
            Assert.True((bool)sent["data"]["playMusic"]);
            Assert.False(sent["data"].ContainsKey("Time"));
            Assert.False(sent["data"].ContainsKey("Receiver"));
        }

        [Fact]
        public void Game_event_written_by_the_exporters_is_read_back_by_the_LogicClassDirectory()
        {
            LitJsonEventExtensions.Initialize();
            var evt = new EarnBunsEvent { childId = Guid.NewGuid(), gameIdentity = "cake", buns = 30 };
            string json = "[" + JsonMapper.ToJson(new GameEventWrapper(evt, "1.0.0", "p1", 1700000000)) + "]";

            var read = new LogicClassDirectory(new[] { typeof(Player).Assembly }).GetGameEventsInstance(json).Single();

            var back = Assert.IsType<EarnBunsEvent>(read.evt);
            Assert.Equal(evt.childId, back.childId);
            Assert.Equal(("cake", 30, "p1", 1700000000L), (back.gameIdentity, back.buns, read.playerID, read.time));
        }

        [Fact]
        public void UserProfile_exported_and_read_back_keeps_the_gender()
        {
            UserProfileJsonExporter.Initialize();
            string json = JsonMapper.ToJson(new UserProfile { name = "Ann Lee", gender = 1, birthday = "--" });

            var profile = UserProfile.FromJson(json);

            Assert.Equal("{\"name\":\"Ann Lee\",\"gender\":1}", json);
            Assert.Equal(1, profile.gender);
            Assert.Null(profile.birthday);
        }

        [Fact]
        public void JsonKeyValueStore_reads_nested_keys_by_path()
        {
            var store = new JsonKeyValueStore("{\"lives\":{\"max\":5,\"left\":{\"today\":2}}}");

            Assert.Equal(5, store.GetData("lives.max", 0));
            Assert.Equal(2, store.GetData("lives.left.today", 0));
        }
    }
}
