/*
 * Shop item asset that holds a memory game package of card sprites. When the asset is enabled,
 * each item without a counterpart sprite reuses its piece sprite, so that pair shows two identical
 * cards.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Minigames/Memory Game/Memory Shop Item Data")]
public class MemoryGameShopItemData : IngameShopItemData
{
    public MemoryGamePackage package;

    private void OnEnable()
    {
        foreach (MemoryGamePackage.PackageItem item in package.items)
        {
            if (item.counterpart == null)
                item.counterpart = item.piece;
        }
    }
}

[System.Serializable]
public class MemoryGamePackage
{
    public Sprite cardBackground;
    public PackageItem[] items;

    [System.Serializable]
    public class PackageItem
    {
        public Sprite piece;
        public Sprite counterpart;
    }
}
