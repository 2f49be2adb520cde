/*
 * Places one gem under each spawn point, up to the child's gem count, once the application has
 * loaded. While enabled, a "Clean Portal Gems" notification destroys the placed gems and spawns a
 * fresh set from the current count.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class WorldmapJewelSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject gemPrefab;

	[SerializeField]
	private Transform[] spawnPositions;

	private void OnEnable()
	{
		Notifications.Instance.Register("Clean Portal Gems", CleanPortalGems);
	}

	private void OnDisable()
	{
		Notifications.Instance.Unregister("Clean Portal Gems", CleanPortalGems);
	}

	private void Awake()
	{
		MainApplication.OnApplicationLoaded(() => {
			SpawnGems();
		});
	}


	void CleanPortalGems(object payload)
    {
		CleanGems();
    }

	private void SpawnGems()
	{
		int gemsToSpawn = AccountService.Child.gems;
		// Spawns the smaller of gems and points: 5 gems with 3 points gives 3 gems.
		for (int i = 0; i < gemsToSpawn && i < spawnPositions.Length; i++)
		{
			GameObject currentGem = Instantiate(gemPrefab, spawnPositions[i].position, spawnPositions[i].rotation, spawnPositions[i]);
		}
	}

	public void CleanGems()
	{
		for(int i = 0; i < spawnPositions.Length; i++)
		{
			if(spawnPositions[i].childCount > 0)
			{
				for (int j = 0; j < spawnPositions[i].childCount; j++)
				{
					// Destroy takes effect at frame end, so childCount stays fixed through the
					// loop and every child is removed, though the respawn below runs before those
					// removals happen.
					Destroy(spawnPositions[i].GetChild(j).gameObject);
				}
			}
		}

		SpawnGems();
	}
}
