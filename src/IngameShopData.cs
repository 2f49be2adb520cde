using UnityEngine;

/// <summary>
/// The items one mini game's shop sells.
/// </summary>
[CreateAssetMenu(menuName = "Minigames/Ingame Shop Data")]
public class IngameShopData : ScriptableObject
{
    public IngameShopItemData[] data;
}
