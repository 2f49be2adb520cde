using System.Linq;
using MidaVel.GameTemplate.Rewards;
using MidaVel.Plugin.Backend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailySpinTests : GameTest
    {
        class CountedReward : Reward
        {
            public int applied;
            public override void ApplyReward() { applied++; }
        }

        /// <summary>The world map with the spin wheel, its slices of the given sizes, the wheel standing at the angle.</summary>
        DailySpinController OpenWheel(float angle, params float[] slices)
        {
            EngineSettings.Scenes["WorldMap"].Add("DailySpinController");
            SaveReturningPlayer();
            BootToWorldMap();
            var wheel = Object.FindObjectOfType<DailySpinController>();
            wheel.rewards = slices.Select(d => new SpinReward { degrees = d, reward = ScriptableObject.CreateInstance<CountedReward>() }).ToList();
            Find<Transform>("spinner").eulerAngles = new Vector3(0, 0, angle);
            return wheel;
        }

        static int[] Applied(DailySpinController wheel) => wheel.rewards.Select(r => ((CountedReward)r.reward).applied).ToArray();

        [Fact]
        public void A_spin_applies_the_slice_under_the_wheel_and_records_the_spin()
        {
            var wheel = OpenWheel(100f, 90, 90, 90, 90);

            Notifications.Instance.Dispatch("Daily Spin Button Clicked", null);
            EngineLoop.RunSeconds(2f);

            Assert.Equal(new[] { 0, 1, 0, 0 }, Applied(wheel));
            Assert.Equal(90f, Find<Transform>("spinner").eulerAngles.z, 3);
            Assert.True(BackendAdapter.Instance.GetPlayer().dailySpinTimestamp > 0);
        }

        [Fact]
        public void A_wheel_angle_past_every_slice_gives_nothing_and_asks_for_a_push_tomorrow()
        {
            var wheel = OpenWheel(300f, 90, 90);

            Notifications.Instance.Dispatch("Daily Spin Button Clicked", null);
            EngineLoop.RunSeconds(1f);

            Assert.Equal(new[] { 0, 0 }, Applied(wheel));
            Assert.Equal(0, BackendAdapter.Instance.GetPlayer().dailySpinTimestamp);
            Assert.Equal("YOUR_SPIN_THE_WHEEL_TEMPLATE_ID", OneSignal.StandIn.Posted.Single()["template_id"]);
        }
    }
}
