using System;
using MidaVel.GameTemplate.Rewards;

/// <summary>
/// One slice of the daily spin wheel: its size in degrees and the reward it gives.
/// </summary>
[Serializable]
public class SpinReward
{
    public float degrees;
    public Reward reward;
}
