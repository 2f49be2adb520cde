/// <summary>
/// Value object holding header, product and message strings for a purchase-success popup.
/// </summary>
public struct IAPPurchaseSuccessPopupVO
{
    public string Header;
    public string pvProduct;
    public string Message;
}
