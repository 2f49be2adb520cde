/*
 * Holds the tower game's speed settings and block rules, and turns the number of placed blocks
 * into a current Speed. IncreaseSpeed advances the block count and recomputes Speed. Reset returns
 * Speed and the count to their starting values; it runs on the "Resetting tower game" notification
 * and after deserialization.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;

public class TowerBuildingGameIdentity : MiniGameIdentity, ISerializationCallbackReceiver
{
    [Space]
    [SerializeField] private float InitialSpeed = .5f;

    [SerializeField] private float MaxSpeed = 10f;

    [SerializeField, Tooltip("The amount of blocks to be placed before the max speed is reached")]
    private int maxSpeedBlockAmount = 50;

    [SerializeField] private AnimationCurve speedIncreaseCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public enum BlockSpawnMode
    {
        Alternating,
        Random
    }

    public AnimationCurve blockSlideCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Not serialized, so OnEnable and Reset set it at runtime.
    /// </summary>
    [System.NonSerialized] public float Speed;

    [Header("Game Settings")] public BlockSpawnMode SpawnMode = BlockSpawnMode.Alternating;

    private int blockCount = 0;
    public float OvershootThreshold = .5f;
    public float MinimumSize = .5f;
    public float PerfectFitThreshold = .05f;
    public float BlockPlacementCooldown = .25f;

    private void OnEnable()
    {
        Notifications.Instance.Register("Resetting tower game", Reset);
        Speed = InitialSpeed;
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("Resetting tower game", Reset);
    }

    /// <summary>
    /// Speed follows the curve over blocks / maxSpeedBlockAmount. With the defaults, 25 blocks give
    /// 0.5 and a Speed of 5.25. Lerp clamps the curve value, so Speed stays between InitialSpeed
    /// and MaxSpeed.
    /// </summary>
    public void IncreaseSpeed()
    {
        this.blockCount++;
        var gameIncreaseNormalValue = this.blockCount / (float)this.maxSpeedBlockAmount;
        var speedIncreaseNormalValue = this.speedIncreaseCurve.Evaluate(gameIncreaseNormalValue);

        this.Speed = Mathf.Lerp(this.InitialSpeed, this.MaxSpeed, speedIncreaseNormalValue);
    }

    public void Reset(object payload)
    {
        this.Speed = this.InitialSpeed;
        this.blockCount = 0;
    }

    public void OnAfterDeserialize()
    {
        this.Reset(null);
    }

    public void OnBeforeSerialize()
    {
    }
}
