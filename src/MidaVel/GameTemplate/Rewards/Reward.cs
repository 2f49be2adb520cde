using UnityEngine;

namespace MidaVel.GameTemplate.Rewards
{
    // Base reward ScriptableObject class that every reward type will derive from
    public abstract class Reward : ScriptableObject
    {
        // all rewards are expected to implement this method
        public abstract void ApplyReward();
    }
}
