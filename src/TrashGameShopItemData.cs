/*
 * Trash game shop item asset that adds a reference to a GameObjectSet.
 */
using UnityEngine;

[System.Serializable][CreateAssetMenu(menuName = "Minigames/Trash Game/Shop Item Data")]
public class TrashGameShopItemData : IngameShopItemData
{
    public GameObjectSet itemSet;
}
