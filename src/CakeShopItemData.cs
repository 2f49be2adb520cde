/*
 * Cake-game shop item asset that adds a set of item objects and two placement voice-over sound
 * events.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Minigames/Cake Game/Cake Shop Item")]
public class CakeShopItemData : IngameShopItemData
{
	// Events -------------------------------------------------------------
	// Properties ==========================================================
	public GameObjectSet items;

	public SoundEvent placementVO;
	public SoundEvent genericPlacementVO;
}
