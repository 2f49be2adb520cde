/*
 * These tests boot a saved player to the world map and load the tower minigame through StartTower,
 * whose callback can edit the child's save before the load. Tap finds a named object and runs the
 * engine 2 seconds. Drop moves the swinging block to an x and taps a fixed screen point. Private
 * controller state such as placedBlocks and gameOver is read by reflection through Get. Covered
 * cases are theme decoration, scaffold stacking, cutting and the speed rise, game over and the
 * back button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MidaVel.PopupMediator;
using RalneLia.MiniGameBase;
using RalneLia.TowerBuildingGame;
using RalneLia.TowerBuildingGame.Decoration;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tower building game, loaded from the booted world map through MiniGameController; a tap drops the
    /// swinging block where the test has put it.</summary>
    public class TowerTests : GameTest
    {
        static Child Child => AccountService.Child;

        static TowerBuildingGameController Controller => Object.FindObjectOfType<TowerBuildingGameController>();

        /// <summary>
        /// Looked up afresh on each access, so it always reflects the current controller's list.
        /// </summary>
        static List<BuildingBlock> Placed => Get<List<BuildingBlock>>(Controller, "placedBlocks");

        /// <summary>
        /// Finds the field on the object's runtime type, public or not; a wrong name makes GetField
        /// return null and GetValue throw. The cast unboxes value fields such as bool.
        /// </summary>
        static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        static bool IsOpen(string popup) => PopupMediator.Instance.ActivePopups.Any(p => p.name == popup);

        static void StartTower(System.Action<Child> saved = null)
        {
            SaveReturningPlayer();
            BootToWorldMap();
            // Runs after boot but before the minigame loads, so the game starts with the edited
            // child.
            saved?.Invoke(Child);
            MiniGameController.LoadMinigame(Resources.Load<MiniGameIdentity>("Minigames/TowerBuildingGame"));
            // Waits up to 30 seconds until the tower scene is active and the LoadScreen scene is
            // gone, then 2 more seconds.
            EngineLoop.RunUntil(() => ActiveScene == "TowerBuildingGame" && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
            EngineLoop.RunSeconds(2f);
        }

        static void Tap(string name)
        {
            EngineInput.Tap(Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Last(g => g.name == name));
            EngineLoop.RunSeconds(2f);
        }

        /// <summary>The player taps as the swinging block passes x.</summary>
        static void Drop(float x)
        {
            var block = Controller.GetCurrentBlock().transform;
            // Only x changes; the block keeps its swinging height and depth.
            block.position = new Vector3(x, block.position.y, block.position.z);
            EngineInput.Tap(new Vector2(960, 300));
            EngineLoop.RunSeconds(0.5f);
        }

        [Fact]
        public void Taps_stack_blocks_decorated_in_the_shop_s_theme_and_a_miss_ends_the_game_with_rewards_and_a_highscore()
        {
            int buns = 0;
            // Highscore 1 lets a two-block score replace it; buns holds the balance before the
            // game, for the reward check.
            StartTower(child => { child.boughtItems = new[] { "tower_castle" }; child.highscores["TowerBuildingGame"] = 1; buns = child.buns; });
            Tap("tower_castle");
            Tap("playbutton");
            var towerBase = Object.FindObjectOfType<TowerBase>();
            // The castle theme swaps the tower base's static block for its castle starting block.
            Assert.Same(Get<BuildingBlock>(towerBase, "castleStartingBlock"), TowerBase.Block);
            Assert.Equal(new[] { "CastleBase" }, towerBase.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name != "ViewBottom").Select(t => t.name));

            Drop(0);
            // Two drops near the centre both land, giving a score of 2.
            Drop(0.02f);
            var wallpapers = Object.FindObjectsOfType<WallPaper>().Single(w => w.Theme == Themes.CastleTower).Wallpapers;
            Assert.All(Placed.Take(2), b => Assert.Contains(Get<SpriteRenderer>(b.GetComponent<BuildingBlockDecorator>(), "background").sprite, wallpapers));
            // The castle's wall templates take turns: its fence on the first block's top, a window on the second.
            var fence = Object.FindObjectsOfType<Element>().Single(e => e.name == "CastleFence(Clone)");
            Assert.Equal(Placed[0].GetBounds().max.y, fence.transform.position.y, 3);
            var window = Object.FindObjectsOfType<Element>().Single(e => e.name == "CastleWindow(Clone)" && e.gameObject.activeInHierarchy);
            Assert.Equal(Placed[1].GetBounds().center.y, window.transform.position.y, 3);
            Assert.Equal("2", Find<TMPro.TextMeshProUGUI>("currentScoreObject").text);

            // Eight units off misses the tower; the missed third block still gets the castle roof
            // sprite.
            Drop(8f);
            Assert.Same(Resources.Load<Sprite>("Tower/CastleTower/roof"), Get<SpriteRenderer>(Placed[2], "wallRenderer").sprite);
            EngineLoop.RunUntil(() => IsOpen("BunRewardPopup"), 15f);
            Assert.True(IsOpen("BunRewardPopup"));
            Assert.Equal(2, System.Convert.ToInt32(Child.highscores["TowerBuildingGame"]));
            Assert.True(BunGenerator.BunsEarnedLastGame > 0);
            // The balance grows by exactly the buns earned in this game.
            Assert.Equal(buns + BunGenerator.BunsEarnedLastGame, Child.buns);
            // Only errors starting "Could not play" are tolerated.
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play"));
        }

        /// <summary>Each theme's decorations are laid out on the first blocks, each under its template's parent in the tower's scene.</summary>
        [Theory]
        [InlineData("tower_default", "DefaultWindow", "Scaffold", "NormalFence", "Bush", "ColouredLights")]
        [InlineData("tower_wood", "WoodFence", "Door", "WoodWindow", "EmptyWall", "Bush", "ClothsLine")]
        [InlineData("tower_castle", "CastleFence", "Merlon", "CastleWindow", "Bricks")]
        [InlineData("tower_pink", "WoodFence", "Door", "PinkWindow", "Bush", "ColouredLights")]
        public void Blocks_are_decorated_with_the_theme_s_windows_doors_fences_scaffolds_sides_and_lights(string theme, params string[] kinds)
        {
            StartTower(child => child.boughtItems = new[] { theme });
            Tap(theme);
            Tap("playbutton");
            // Five centred drops give each theme's templates blocks to lay out on.
            for (int i = 0; i < 5; i++) Drop(0);

            // What the templates lay out hangs under their own parents, made in the tower's scene once the game has begun.
            var laidOut = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy && t.root != t
                && t.gameObject.scene.name == "TowerBuildingGame" && t.root.name != "DecorationController").Select(t => t.name.Replace("(Clone)", "")).ToList();
            // SideWall, Chimney and Ladder are expected in every theme, on top of the theme's own
            // kinds.
            Assert.All(kinds.Concat(new[] { "SideWall", "Chimney", "Ladder" }), kind => Assert.Contains(kind, laidOut));
            Assert.Empty(Errors);
        }

        [Fact]
        public void Each_scaffold_piece_stands_on_the_top_of_the_one_below_as_the_tower_drifts()
        {
            // Seeding Unity's random number generator keeps the decoration layout the same on
            // every run.
            Random.InitState(1);
            StartTower(child => child.boughtItems = new[] { "tower_default" });
            Tap("tower_default");
            Tap("playbutton");
            // Drops at x = 0, 0.15, …, 1.65 make the tower drift right.
            for (int i = 0; i < 12; i++) Drop(i * 0.15f);

            var pieces = Object.FindObjectsOfType<Scaffold>().OrderBy(s => s.transform.position.y).ToList();
            Assert.Equal(3, pieces.Count);
            // Sorted by height, each piece's x must match the centre of the top bounds of the
            // piece below it, to three decimals.
            for (int i = 1; i < pieces.Count; i++) Assert.Equal(pieces[i - 1].GetTopBounds().center.x, pieces[i].transform.position.x, 3);
        }

        [Fact]
        public void A_perfect_drop_keeps_the_width_an_overhang_is_cut_off_the_speed_rises_and_too_small_a_block_ends_the_game()
        {
            StartTower();
            Tap("playbutton");
            var identity = (TowerBuildingGameIdentity)Controller.gameModel.GameData.GameIdentity;

            Drop(0);
            Assert.Equal(3f, Placed[0].GetWidth(), 3);

            // 1 over the right edge: more than the overshoot threshold, so it is cut off flush with the block below.
            Drop(1f);
            // Below spans -1.5 to 1.5, dropped spans -0.5 to 2.5; the overlap -0.5 to 1.5 gives
            // width 2 centred at 0.5.
            Assert.Equal(2f, Placed[1].GetWidth(), 3);
            Assert.Equal(0.5f, Placed[1].transform.position.x, 3);
            // The cut-off part falls away as its own 1 wide sprite.
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "FallingBlock(Clone)" && Mathf.Approximately(r.size.x, 1f));

            // 0.3 over: within the threshold, the block stays as it was dropped.
            Drop(0.8f);
            // Below spans -0.5 to 1.5, dropped spans -0.2 to 1.8.
            Assert.Equal(2f, Placed[2].GetWidth(), 3);
            Assert.Equal(0.8f, Placed[2].transform.position.x, 3);
            // After three blocks the speed is 0.5 + 9.5 × 0.06 = 1.07.
            Assert.Equal(Mathf.Lerp(0.5f, 10f, 3 / 50f), identity.Speed, 4);
            Assert.False(Get<bool>(Controller, "gameOver"));

            // 1.6 over a 2 wide block leaves 0.4, under the minimum size.
            Drop(2.4f);
            Assert.True(Get<bool>(Controller, "gameOver"));
            // The failed fourth drop adds no score.
            Assert.Equal("3", Find<TMPro.TextMeshProUGUI>("currentScoreObject").text);
        }

        [Fact]
        public void The_back_button_drops_no_block_and_ends_the_game_with_its_reward_then_leaves_for_the_map()
        {
            StartTower();
            Tap("playbutton");
            Drop(0);
            EngineLoop.RunSeconds(5f);

            Child.safesOpened = 3; // every safe opened: no key comes between the reward and the way out
            Tap("BackButton");
            // The count is checked straight after the back tap, so the tap must not have dropped
            // the swinging block.
            Assert.Equal(2, Placed.Count);
            // The reward popup opens even though gameOver stays false.
            Assert.False(Get<bool>(Controller, "gameOver"));
            Assert.True(IsOpen("BunRewardPopup"));
            Tap("closeButton");
            // Closing the reward popup leads back to the world map within 10 seconds.
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap", 10f);
            Assert.Equal("WorldMap", ActiveScene);
            Assert.DoesNotContain(Errors, e => !e.StartsWith("Could not play"));
        }
    }
}
