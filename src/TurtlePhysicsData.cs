/*
 * Turtle physics settings asset: groundFriction scales velocity on each collision, and launchSpeed
 * bounds each launch force component.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Minigames/Turtle Game/Physics Data")]
public class TurtlePhysicsData : ScriptableObject
{
	public bool hasContinuousForce = false;

	[Range(0, 1)]
	public float groundFriction = 0.5f;

	public float continuousForce = 1000;
	public float continuousForceTime = 5;

	public MinMaxFloat launchSpeed = new MinMaxFloat(500, 1000);
}
