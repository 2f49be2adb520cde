/// <summary>
/// Plain data holder for a purchase: product id, a receipt-present flag and the receipt text.
/// </summary>
public class IAPReceipt
{
    public string productId;
    public bool hasReceipt;
    public string receipt;
}
