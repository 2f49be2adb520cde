/*
 * Asset holding bun settings for a game: a cumulative buns-over-seconds curve and an optional
 * activity window read by BunGenerator.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Minigames/Bun Generator")]
public class BunGeneratorData : ScriptableObject {

    public bool requirePlayerActivity;
    [ShowIf("requirePlayerActivity", true)]
    public float requiredActivityPerSecond = 3f;
    public AnimationCurve bunsOverSeconds = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
}
