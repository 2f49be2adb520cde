/*
 * Shop entry asset whose item set replaces the placed dinner items when the entry is selected.
 */
using UnityEngine;

[System.Serializable][CreateAssetMenu(menuName = "Minigames/Dinner Game/Dinner Item Data")]
public class DinnerShopItemData : IngameShopItemData
{
	public GameObjectSet items;
}
