/*
 * Round-trips a Player through the JSON that DataStore produces and the LitJson mapper. It checks
 * that writing the loaded player out again gives the same text, that child guids keep their order,
 * that a nested highscore dictionary comes back with its values, and that a synctime beyond the
 * int range stays a long.
 */
using System.Collections.Generic;
using System.Linq;
using JalveRa;
using MidaVel.Plugin.LitJson;
using Xunit;

namespace Game.Tests
{
    public class JsonTests : EngineTest
    {
        [Fact]
        public void Player_with_children_saved_by_the_DataStore_reads_back_equal()
        {
            // 12345678901 is larger than int.MaxValue (2147483647), so it only survives if it is
            // read back as a long.
            var player = new Player { v = 7, synctime = 12345678901, childs = new[] { new Child(), new Child { buns = 5 } } };
            player.inventory["hat"] = 2;
            player.iapPurchasses.CakePackTier3 = true;
            player.childs[0].profileData.name = "Ann";
            player.childs[0].highscores["cake"] = new Dictionary<string, object> { { "best", 40 }, { "runs", new List<object> { 1, "x" } } };
            player.childs[1].miniGamePlayCount["memory"] = 3;

            string json = new DataStore(player).GetAllData();
            // ResourceHelper maps the saved player back by its resource type, type first.
            var loaded = (Player)JsonMapper.ToObject(typeof(Player), json);

            // Comparing the whole text covers every member at once, including inventory,
            // iapPurchasses and play counts.
            Assert.Equal(json, JsonMapper.ToJson(loaded));
            Assert.Equal(player.childs.Select(c => c.guid), loaded.childs.Select(c => c.guid));
            var cake = (Dictionary<string, object>)loaded.childs[0].highscores["cake"];
            Assert.Equal(40, (int)cake["best"]);
            Assert.Equal(12345678901, loaded.synctime);
        }
    }
}
