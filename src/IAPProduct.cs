/// <summary>
/// Value object pairing a product's store ID with a success string and a per-player key.
/// </summary>
public struct IAPProduct
{
    public string PurchaseSuccessString;
    public string storeId;
    public string UniquePlayerKey;
}
