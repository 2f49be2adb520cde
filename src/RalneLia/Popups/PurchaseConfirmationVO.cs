namespace RalneLia.Popups
{
    /// <summary>
    /// VO used for opening the purchase confirmation popup.
    /// </summary>
    public struct PurchaseConfirmationVO
    {
        /// <summary>
        /// Holds the same item data type as PrePurchaseConfirmationVO, the step before this one.
        /// </summary>
        public IngameShopItemData data;
    }
}
