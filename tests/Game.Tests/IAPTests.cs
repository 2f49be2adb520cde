using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.IAP;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using ProductType = MidaVel.IAP.PVIAPProducts.ProductType;

namespace Game.Tests
{
    public class IAPTests : GameTest
    {
        /// <summary>A returning player with two children, at the world map, with the parent area open and the shop (as the
        /// parent area's prefab holds it) selling the first two cake packs.</summary>
        IAPItems OpenShop()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            PopupUtility.OpenPopup("ParentAreaPopup");
            EngineLoop.RunSeconds(1.5f);

            var root = new GameObject("shop");
            root.SetActive(false);
            root.transform.SetParent(PopupMediator.Instance.ActivePopups.OfType<ParentAreaPopup>().Single().transform);
            var shop = root.AddComponent<IAPItems>();
            shop.shopGameObj = Child<RectTransform>("shopGameObj", root).gameObject;
            shop.connectingGameObj = Child<RectTransform>("connectingGameObj", root).gameObject;
            shop.failedConnectGameObj = Child<RectTransform>("failedConnectGameObj", root).gameObject;
            shop.restoreButton = Child<PopupButton>("restoreButton", shop.shopGameObj);
            shop.packageTitleTemplate = Child<TextMeshProUGUI>("title", shop.shopGameObj).gameObject;
            shop.packageContentTemplate = Child<RectTransform>("content", shop.shopGameObj).gameObject;
            var row = Child<IAPPackageContentUI>("row", shop.packageContentTemplate);
            row.packageNameTxt = Child<TextMeshProUGUI>("name", row.gameObject);
            row.packageDescriptionTxt = Child<TextMeshProUGUI>("description", row.gameObject);
            row.packagePriceTxt = Child<TextMeshProUGUI>("price", row.gameObject);
            row.packageSpriteRenderer = Child<Image>("image", row.gameObject);
            row.buyButton = Child<PopupButton>("buyButton", row.gameObject);
            row.buyButtonGraphic = Child<RectTransform>("buyButtonGraphic", row.gameObject).gameObject;
            row.checkMark = Child<RectTransform>("checkMark", row.gameObject).gameObject;

            var cakes = ScriptableObject.CreateInstance<IAPPackageDataObject>();
            cakes.package = new IAPPackageDataObject.Package
            {
                packageTitleText = "Cakes",
                packageItems = new[] { ProductType.CakePackTier1, ProductType.CakePackTier2 }.Select(p =>
                    new IAPPackageDataObject.PackageItem { productType = p, packageNameText = p.ToString(), packageDescription = "" }).ToList()
            };
            shop.IAPPackages = new List<IAPPackageDataObject> { cakes };
            root.SetActive(true);
            EngineLoop.RunFrames(2);
            return shop;
        }

        static T Child<T>(string name, GameObject parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        static IAPPackageContentUI Row(string name) => Find<IAPPackageContentUI>(name);
        static Player Player => BackendAdapter.Instance.GetPlayer();

        static void Buy(ProductType product)
        {
            EngineInput.Tap(Row(product.ToString()).buyButton.gameObject);
            EngineLoop.RunSeconds(1.5f);
        }

        [Fact]
        public void The_shop_lists_the_packs_at_the_store_price_and_a_declined_purchase_shows_the_failure()
        {
            var shop = OpenShop();

            Assert.True(shop.shopGameObj.activeSelf);
            Assert.Equal("29,00 kr.", Row("CakePackTier1").packagePriceTxt.text);
            Assert.Equal("29,00 kr.", Row("CakePackTier2").packagePriceTxt.text);

            Buy(ProductType.CakePackTier1);

            var message = PopupMediator.Instance.ActivePopups.OfType<DradetoMessagePopup>().Single();
            Assert.Equal(NonLocalizedStrings.IapPurchaseFailed, message.ViewObject.Message);
            Assert.False(Player.iapPurchasses.CakePackTier1);
            Assert.All(Player.childs, c => Assert.Equal(1000, c.buns));
        }

        [Fact]
        public void A_paid_pack_gives_every_child_its_items_and_buns_once()
        {
            OpenShop();

            UnityPurchasing.StandIn.ApproveNextPurchase("CakePackTier2");
            Buy(ProductType.CakePackTier2);

            Assert.True(Player.iapPurchasses.CakePackTier2);
            Assert.All(Player.childs, c => Assert.Equal(1200, c.buns));
            Assert.All(Player.childs, c => Assert.Contains("CakePackTier2", c.boughtItems));
            Assert.True(Row("CakePackTier2").checkMark.activeSelf);
            var success = PopupMediator.Instance.ActivePopups.OfType<IAPPurchaseSuccessPopup>().Single();
            Assert.Same(success.GetComponent<IAPSprites>().CakePackTier2, success.purchasePack.sprite);

            // The store pays a second time, but the pack is a one-time buy: nothing more is granted.
            UnityPurchasing.StandIn.ApproveNextPurchase("CakePackTier2");
            UnityIAPPurchaser.Instance.BuyProduct(ProductType.CakePackTier2);
            EngineLoop.RunSeconds(1f);
            Assert.All(Player.childs, c => Assert.Equal(1200, c.buns));
            Assert.Contains(Errors, e => e.Contains("already been bought"));
        }

        [Fact]
        public void Restoring_purchases_confirms_with_the_restored_popup()
        {
            OpenShop();

            Notifications.Instance.Dispatch(IAPMediator.NotificationIds.RestorePurchases, null);
            EngineLoop.RunSeconds(1.5f);

            Assert.Contains(PopupMediator.Instance.ActivePopups, p => p is IAPRestoredSuccessPopup);
        }
    }
}
