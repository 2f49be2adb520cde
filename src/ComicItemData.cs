/*
 * Shop item asset for the comic game, holding a set of game objects.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minigames/Comic Game/Shop Item Data")]
[System.Serializable]
public class ComicItemData : IngameShopItemData
{
    public GameObjectSet items;
}
