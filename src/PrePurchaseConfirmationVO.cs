using RalneLia.Popups;

/// <summary>
/// VO used for opening the popup where the player confirms they want to purchase the item before being
/// taken to the purchase confirmation window
/// </summary>
public struct PrePurchaseConfirmationVO
{
    /// <summary>
    /// Data for the potential purchase
    /// </summary>
    public IngameShopItemData data;
}
