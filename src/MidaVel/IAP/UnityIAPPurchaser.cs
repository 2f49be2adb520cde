/*
 * Waking the singleton builds the catalog from every ProductType and starts Unity IAP. The store
 * answers through OnInitialized or OnInitializeFailed, which both end in AnswerInitialize to
 * release the callbacks queued by NotifyOnInitialize. Purchases go out through BuyProduct and come
 * back through ProcessPurchase or OnPurchaseFailed.
 */
using System;
using System.Collections.Generic;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MidaVel.IAP
{
    /// <summary>
    /// The game's link to the store (Unity IAP). It connects on first use with every pack as a
    /// one-time product, and dispatches "purchaseSuccess" with the PurchaseEventArgs or
    /// "purchaseFailed" with the reason; IAPMediator turns those into rewards and popups.
    /// </summary>
    public class UnityIAPPurchaser : Singleton<UnityIAPPurchaser>, IStoreListener
    {
        private IStoreController controller;
        private IExtensionProvider extensions;
        /// <summary>
        /// Set once the store has answered either way; after that, NotifyOnInitialize calls back at
        /// once instead of queueing.
        /// </summary>
        private bool initializeAnswered;
        private readonly List<Action<bool>> initializeListeners = new List<Action<bool>>();

        void Awake()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (PVIAPProducts.ProductType type in Enum.GetValues(typeof(PVIAPProducts.ProductType)))
            {
                // NonConsumable makes the store treat each pack as bought once and owned from then
                // on.
                builder.AddProduct(PVIAPProducts.IdFromType(type), UnityEngine.Purchasing.ProductType.NonConsumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Calls back at once when the store has already answered, else once it does.
        /// </summary>
        public void NotifyOnInitialize(Action<bool> callback)
        {
            if (initializeAnswered)
            {
                callback(IsInitialized());
                return;
            }
            initializeListeners.Add(callback);
        }

        public bool IsInitialized()
        {
            // Both are set only in OnInitialized, so this stays false after a failed
            // initialization.
            return controller != null && extensions != null;
        }

        public Product GetProduct(string productId)
        {
            return controller.products.WithID(productId);
        }

        public void BuyProduct(PVIAPProducts.ProductType type)
        {
            controller.InitiatePurchase(PVIAPProducts.IdFromType(type));
        }

        public void RestorePurchases(Action callback)
        {
            // The callback runs whatever the restore result is; the result is only logged.
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                Debug.Log("restore purchases finished: " + result);
                callback();
            });
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;
            AnswerInitialize(true);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("store initialization failed: " + error);
            AnswerInitialize(false);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Notifications.Instance.Dispatch("purchaseSuccess", e);
            // Complete tells Unity IAP the transaction is finished, so it is not handed back
            // again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Notifications.Instance.Dispatch("purchaseFailed", product.definition.id + ": " + reason);
        }

        private void AnswerInitialize(bool success)
        {
            initializeAnswered = true;
            // The list is copied and cleared before the calls, so each waiting callback runs once,
            // and one that registers again is answered at once because initializeAnswered is
            // already true.
            var listeners = new List<Action<bool>>(initializeListeners);
            initializeListeners.Clear();
            foreach (var listener in listeners)
            {
                listener(success);
            }
        }
    }
}
