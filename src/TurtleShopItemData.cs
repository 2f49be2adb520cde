/*
 * Turtle game shop item asset type that adds no fields.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Minigames/Turtle Game/Turtle Shop Item Data")]
public class TurtleShopItemData : IngameShopItemData
{
	
}
