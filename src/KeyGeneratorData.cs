/*
 * Asset holding the curve that maps plays without a key to a key spawn chance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minigames/Key Generator")]
public class KeyGeneratorData : ScriptableObject
{
    public AnimationCurve spawnChanceOverGames = new AnimationCurve (new Keyframe (0, 0), new Keyframe (9, 0), new Keyframe (20, 1));
}
