/*
 * Asset holding the probability curves that decide whether tower sides and side props start
 * animating.
 */
using MidaVel.GameTemplate.Probablity;
using UnityEngine;

[CreateAssetMenu(fileName = "TowerAnimationSettings", menuName = "Minigames/Tower Building Game/TowerAnimationSettings")]
public class AnimationSettings : ScriptableObject
{
    public ProbabilityCurve TowerSideAnimations;
    public ProbabilityCurve TowerSidePropsAnimation;
}
