/*
 * Asset holding an array of prefabs that callers pick from or spawn.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minigames/GameObject Set")]
public class GameObjectSet : ScriptableObject
{
	public GameObject[] items;
}
