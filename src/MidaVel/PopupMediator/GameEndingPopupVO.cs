namespace MidaVel.PopupMediator
{
    /// <summary>
    /// VO used to transfer values to the GameEndingPopup.
    /// </summary>
    public struct GameEndingPopupVO
    {
        public uint vouchersEarned;
        public bool isLoggedIn;
        /// <summary>
        /// global:: selects the top-level VoucherData, not one under MidaVel namespaces.
        /// </summary>
        public global::VoucherData voucherData;
        public UnityEngine.Sprite image;
    }
}
