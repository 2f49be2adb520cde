using UnityEngine;

/// <summary>
/// Easing curves shared by the animations; each runs from 0 at time 0 to its end value at time 1.
/// </summary>
public class Curves : SingletonAsset<Curves>
{
    /// <summary>
    /// A new straight curve from (0, 0) to (1, 1) on each read, so fields set from it can be
    /// edited apart.
    /// </summary>
    public static AnimationCurve Linear
    {
        get { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }
    }

    /// <summary>
    /// Passes 1 by a tenth, then settles on 1.
    /// </summary>
    public AnimationCurve Overshoot = new AnimationCurve(new Keyframe(0f, 0f, 0f, 3f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));

    /// <summary>
    /// Swings up to 1, below 0 and back, dying out at 0.
    /// </summary>
    public AnimationCurve ElasticBounce = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.45f, -0.5f), new Keyframe(0.7f, 0.25f), new Keyframe(1f, 0f));
}
