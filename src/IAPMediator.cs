/*
 * Connects store purchase callbacks to game-side effects. The constructor subscribes to the
 * restore, success and failure notifications, and once the application has loaded it fills a
 * static product table from the injected IIAPProductData. A success payload is cast to Unity IAP's
 * PurchaseEventArgs and its product id is mapped to a ProductType. The table then supplies the
 * store id, player key and success text for a game event, a success notification and a delayed
 * popup.
 */
using System.Collections.Generic;
using RalneLia.GameEvents;
using MidaVel.IAP;
using MidaVel.Plugin.Backend;
using UnityEngine.Purchasing;
using static RalneLia.GameEvents.GameEventNotificationIDs;
using static MidaVel.IAP.PVIAPProducts;
using ProductType = MidaVel.IAP.PVIAPProducts.ProductType;

public class IAPMediator
{
    public static class NotificationIds
    {
        public const string RestorePurchases = "RestorePurchases";
        public const string PurchasesRestored = "PurchasesRestored";
        public const string PurchaseProductSucces = "PurchaseProductSucces";
    }

    /// <summary>
    /// Static, so every instance shares it and the last GetProductData call replaces it. It stays
    /// null until the application-loaded callback runs, so a success arriving before then fails in
    /// ApplyPurchasedProduct.
    /// </summary>
    private static Dictionary<ProductType, IAPProduct> productData;
    protected IIAPProductData data;

    public IAPMediator(IIAPProductData data)
    {
        Notifications.Instance.Register(NotificationIds.RestorePurchases, OnRestorePurchases);
        Notifications.Instance.Register("purchaseSuccess", OnPurchaseSuccess);
        Notifications.Instance.Register("purchaseFailed", OnPurchaseFailed);
        this.data = data;
        MainApplication.OnApplicationLoaded(GetProductData);
    }

    private void GetProductData()
    {
        productData = data.GetProductData();
    }

    private void OnRestorePurchases(object payload)
    {
        UnityIAPPurchaser.Instance.RestorePurchases(OnPurchasesRestored);
    }

    private void OnPurchasesRestored()
    {
        Notifications.Instance.Dispatch(NotificationIds.PurchasesRestored, null);
    }

    private void OnPurchaseFailed(object payload)
    {
        DradetoMessagePopup.ShowMessagePopup(
            "Der opstod en fejl ved køb. Prøv venligst igen");
        UnityEngine.Debug.LogWarning("cant buy, buy failed: " + payload);
    }

    private void OnPurchaseSuccess(object payload)
    {
        // The cast throws InvalidCastException if anything other than a PurchaseEventArgs is
        // dispatched as purchaseSuccess.
        var paymount = (PurchaseEventArgs) payload;
        var type = TypeFromId(paymount.purchasedProduct.definition.id);
        IAPReceipt receipt = new IAPReceipt
        {
            productId = paymount.purchasedProduct.definition.id,
            hasReceipt = paymount.purchasedProduct.hasReceipt,
            receipt = paymount.purchasedProduct.receipt
        };
        ApplyPurchasedProduct(type, receipt);
    }

    private void ApplyPurchasedProduct(ProductType product, IAPReceipt receipt)
    {
        // The indexer throws KeyNotFoundException for a product type that has no table entry.
        var packageData = productData[product];
        Notifications.Instance.DispatchGameEvent(new DradetoIAPPurchaseEvent
        {
            packageId = product.ToString(),
            storeId = packageData.storeId,
            receipt = receipt,
            uniqueIAPBought = packageData.UniquePlayerKey,
        });

        Notifications.Instance.Dispatch(NotificationIds.PurchaseProductSucces, product);

        DisplayPurchaseSuccessfulPopup(product, packageData.PurchaseSuccessString);
    }

    private void DisplayPurchaseSuccessfulPopup(ProductType purchasedProduct, string popupMessage)
    {
        IAPPurchaseSuccessPopupVO successPopup = new IAPPurchaseSuccessPopupVO()
        {
            Header = "Køb \n gennemført",
            Message = popupMessage,
            pvProduct = purchasedProduct.ToString()
        };

        // The popup is opened by its string id after a 0.3 second delay.
        PopupUtility.OpenPopupDelayed("IAPPurchaseSuccessPopup", 0.3f, successPopup);
    }
}
