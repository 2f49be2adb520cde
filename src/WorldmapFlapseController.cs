/*
 * Teleports this object to a random spawn point; integer Random.Range excludes its upper bound, so
 * each index is valid.
 */
using UnityEngine;

public class WorldmapFlapseController : MonoBehaviour
{
	[SerializeField]
	private Transform[] spawnPoints;

	public void GoToRandomSpawn()
	{
		int randomIndex = Random.Range(0, spawnPoints.Length);
		transform.position = spawnPoints[randomIndex].position;
	}
}
