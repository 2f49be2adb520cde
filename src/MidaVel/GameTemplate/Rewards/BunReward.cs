/*
 * A reward asset that passes its bun count to the game backend as an EarnBunsEvent for the playing
 * child.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

namespace MidaVel.GameTemplate.Rewards
{
    /// <summary>
    /// Gives the playing child a number of buns.
    /// </summary>
    [CreateAssetMenu(menuName = "Rewards/Bun Reward")]
    public class BunReward : Reward
    {
        public int buns;

        public override void ApplyReward()
        {
            // The event is always tagged "DailySpin" as its gameIdentity; without a backend,
            // Notifications drops it with an error.
            Notifications.Instance.DispatchGameEvent(new EarnBunsEvent
            {
                childId = AccountService.Child.guid,
                buns = buns,
                gameIdentity = "DailySpin"
            });
        }
    }
}
