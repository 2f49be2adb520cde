using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using RalneLia.MiniGameBase;
using RalneLia.TrashGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The trash sorting game, loaded from the booted world map through MiniGameController; items are dragged
    /// from a pipe's outlet to a bin through the input manager.</summary>
    public class TrashTests : GameTest
    {
        static Child Child => AccountService.Child;

        static TrashGameController Controller => Object.FindObjectOfType<TrashGameController>();

        static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        static bool IsOpen(string popup) => PopupMediator.Instance.ActivePopups.Any(p => p.name == popup);

        static void StartTrash()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            MiniGameController.LoadMinigame(Resources.Load<MiniGameIdentity>("Minigames/TrashGame"));
            EngineLoop.RunUntil(() => ActiveScene == "TrashGame" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            EngineLoop.RunSeconds(2f);
            EngineInput.Tap(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Last(g => g.name == "playbutton"));
        }

        /// <summary>Waits for an item at a pipe's outlet and drags it into the bin of its type, or into another.</summary>
        static void Sort(bool rightBin)
        {
            TrashGamePipe Ready() => Object.FindObjectsOfType<TrashGamePipe>().FirstOrDefault(p =>
                Get<GameObject[]>(p, "cells")?[0] is GameObject c && c != null && (c.transform.position - p.transform.position).magnitude < 0.2f);
            EngineLoop.RunUntil(() => Ready() != null, 10f);
            var pipe = Ready();
            var item = Get<GameObject[]>(pipe, "cells")[0].GetComponent<TrashItem>();
            var bin = Object.FindObjectsOfType<TrashItemReceiver>().First(b => (b.BinType == item.TrashType) == rightBin);
            EngineInput.Drag(pipe.gameObject, bin.gameObject);
            EngineLoop.RunSeconds(1f);
        }

        [Fact]
        public void An_item_in_its_bin_scores_one_in_another_bin_costs_a_life_and_three_lost_lives_end_the_game_with_rewards()
        {
            StartTrash();
            int buns = Child.buns;
            Sort(true);
            Assert.Equal((3u, "1"), (Get<uint>(Controller, "lives"), Find<TMPro.TextMeshProUGUI>("currentScoreObject").text));

            Sort(false);
            Sort(false);
            Assert.Equal(1u, Get<uint>(Controller, "lives"));
            Assert.False(IsOpen("BunRewardPopup"));
            Sort(false);
            EngineLoop.RunUntil(() => IsOpen("BunRewardPopup"), 5f);

            Assert.True(IsOpen("BunRewardPopup"));
            Assert.Equal(0u, Get<uint>(Controller, "lives"));
            Assert.Equal(1, System.Convert.ToInt32(Child.highscores["TrashGame"]));
            Assert.Equal(buns + BunGenerator.BunsEarnedLastGame, Child.buns);
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play"));
        }

        [Fact]
        public void The_back_button_ends_the_game_with_its_reward_and_leaves_for_the_map()
        {
            StartTrash();
            EngineLoop.RunSeconds(8f);
            EngineInput.Tap(Find<Transform>("BackButton").gameObject);
            EngineLoop.RunSeconds(1.5f);
            Assert.True(IsOpen("BunRewardPopup"));

            EngineInput.Tap(Object.FindObjectOfType<BunRewardPopup>().transform.Find("closeButton").gameObject);
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 10f);
            Assert.Equal("WorldMap", ActiveScene);
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play"));
        }

        [Fact]
        public void Items_come_ever_faster_until_a_full_pipe_clogs_and_ends_the_game()
        {
            float start = 0;
            Notifications.Instance.Register("BeginPlayNewGame", _ => start = Time.time);
            StartTrash();
            EngineLoop.RunUntil(() => start > 0, 5f);
            var spawns = new List<float> { start };
            int items = 0;
            while (!IsOpen("BunRewardPopup") && Time.time < start + 60)
            {
                EngineLoop.RunFrames(1);
                int now = Object.FindObjectsOfType<TrashItem>().Length;
                if (now > items) spawns.Add(Time.time);
                items = now;
            }

            Assert.True(IsOpen("BunRewardPopup"));
            Assert.Contains(Object.FindObjectsOfType<TrashGamePipe>(), p => Get<GameObject[]>(p, "cells").All(c => c != null));
            var intervals = spawns.Zip(spawns.Skip(1), (a, b) => b - a).ToList();
            Assert.Equal(3f, intervals.First(), 1);
            Assert.True(intervals.Last() < intervals.First() - 0.08f, string.Join(", ", intervals));
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play"));
        }
    }
}
