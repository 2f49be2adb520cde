/*
 * Places item prefabs at fixed locations. Awake spawns the serialized set, and each SpawnItems
 * call destroys the current instances, then fills the locations in order with the new set,
 * parenting each instance to its location.
 */
using UnityEngine;

public class ItemPlacer : MonoBehaviour
{
	[SerializeField]
	GameObjectSet currentItemSet;
	[SerializeField]
	Transform[] placementLocations;
	[SerializeField]
	GameObject[] activeItems;

	void Awake()
	{
		SpawnItems(currentItemSet);
	}

	public void SpawnItems(GameObjectSet itemSet)
	{
		currentItemSet = itemSet;
		for(int i = activeItems.Length - 1; i >= 0; i--)
		{
			Destroy(activeItems[i]);
		}
		activeItems = new GameObject[itemSet.items.Length];
		for(int i = 0; i < itemSet.items.Length; i++)
		{
			// Items beyond the number of locations are skipped: 5 items and 3 locations spawn 3
			// and leave the last two slots null.
			if(i >= placementLocations.Length)
			{
				return;
			}

			activeItems[i] = Instantiate(itemSet.items[i], placementLocations[i].position, Quaternion.identity, placementLocations[i]);
		}
	}
}
