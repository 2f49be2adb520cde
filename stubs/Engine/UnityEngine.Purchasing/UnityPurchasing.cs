// Stand-in for Unity IAP (UnityEngine.Purchasing, a billing service that is not rebuilt): the store answers unpaid — every purchase fails as declined unless a test's own call (UnityPurchasing.StandIn.ApproveNextPurchase) lets that one purchase pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
    public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0, ExistingPurchasePending = 1, ProductUnavailable = 2, SignatureInvalid = 3,
        UserCancelled = 4, PaymentDeclined = 5, DuplicateTransaction = 6, Unknown = 7
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId => id;
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString) { localizedPriceString = priceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string price) { this.definition = definition; metadata = new ProductMetadata(price); }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Every product is purchasable here, while in Unity IAP this is false for a product the
        /// store did not return.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;
        internal ProductCollection(List<Product> products) { m_Products = products; }
        public Product[] all => m_Products.ToArray();
        public Product WithID(string id) => m_Products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored; in Unity IAP it supplies the store that the builder's
        /// products are configured for.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers at once while the network is up, with every product the builder names, each at the
        /// stand-in's price; offline it never answers (the real one keeps retrying).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable) return;
            if (builder.m_Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store(listener, builder.m_Products.Select(d => new Product(d, StandIn.Price)).ToList());
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener m_Listener;
            public Store(IStoreListener listener, List<Product> products) { m_Listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null)
                {
                    m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), ""), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!StandIn.s_Approved.Remove(productId))
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                // The Payload field is left empty, whereas a real store's receipt carries that
                // store's own receipt data.
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                // The listener's answer is dropped, so a Pending result is not kept; Unity IAP
                // holds a pending purchase and hands it to ProcessPurchase again on a later
                // initialization until it is confirmed.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);

            /// <summary>The stand-in keeps no purchase history: a restore finds nothing and succeeds.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }

        /// <summary>What the stand-in store answers with (not a Unity API).</summary>
        public static class StandIn
        {
            internal static readonly HashSet<string> s_Approved = new HashSet<string>();
            static StandIn() { EngineLoop.OnReset += () => { s_Approved.Clear(); Price = DefaultPrice; }; }

            const string DefaultPrice = "29,00 kr.";
            /// <summary>The localized price the store gives every product.</summary>
            public static string Price { get; set; } = DefaultPrice;

            /// <summary>The next purchase of this product pays (a test's own call); any other purchase is declined.</summary>
            public static void ApproveNextPurchase(string productId) { s_Approved.Add(productId); }
        }
    }
}
