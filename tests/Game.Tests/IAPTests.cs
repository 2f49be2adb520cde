/*
 * Exercises the in-app purchase shop inside the parent area of a booted game. OpenShop saves a
 * returning player, boots to the world map, adds two children, opens the parent area popup, taps
 * its shop toggle and returns that popup. Buy taps the buy button of the row named after a product
 * and lets 1.5 s run. One test checks the listing, a price text and a purchase the store never
 * approves. The other approves one purchase, checks what each child gets, then has the store pay
 * again and checks that nothing more is granted.
 */
using System.Linq;
using MidaVel.IAP;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using ProductType = MidaVel.IAP.PVIAPProducts.ProductType;

namespace Game.Tests
{
    public class IAPTests : GameTest
    {
        /// <summary>A returning player with two children, at the world map, with the parent area open at its shop.</summary>
        static ParentAreaPopup OpenShop()
        {
            SaveReturningPlayer();
            BootToWorldMap();
            // Two children are added so every grant can be checked across more than one child; the
            // saved player starts with an empty children list.
            Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            Notifications.Instance.DispatchGameEvent(new AddChildEvent { newChild = new Child() });
            PopupUtility.OpenPopup("ParentAreaPopup");
            EngineLoop.RunSeconds(1.5f);
            EngineInput.Tap(Find<Toggle>("shopToggle").gameObject);
            EngineLoop.RunSeconds(1.5f);
            // Single fails the test unless exactly one parent area popup is active.
            return PopupMediator.Instance.ActivePopups.OfType<ParentAreaPopup>().Single();
        }

        /// <summary>
        /// Rows are found by GameObject name, and Buy takes that name from the ProductType member's
        /// ToString, so row names must match the enum members.
        /// </summary>
        static IAPPackageContentUI Row(string name) => Find<IAPPackageContentUI>(name);
        static Player Player => BackendAdapter.Instance.GetPlayer();

        static void Buy(ProductType product)
        {
            EngineInput.Tap(Row(product.ToString()).buyButton.gameObject);
            EngineLoop.RunSeconds(1.5f);
        }

        [Fact]
        public void The_parent_areas_shop_lists_the_packs_at_the_store_price_and_a_declined_purchase_shows_the_failure()
        {
            var shop = OpenShop();

            Assert.Equal(24, shop.GetComponentsInChildren<IAPPackageContentUI>().Length);
            Assert.Equal("29,00 kr.", Row("CakePackTier1").packagePriceTxt.text);

            Buy(ProductType.CakePackTier1);

            var message = PopupMediator.Instance.ActivePopups.OfType<DradetoMessagePopup>().Single();
            Assert.Equal(NonLocalizedStrings.IapPurchaseFailed, message.ViewObject.Message);
            Assert.False(Player.iapPurchasses.CakePackTier1);
            // Nothing was approved, so buns stay at 1000; the paid test expects 1200 after
            // CakePackTier2, a grant of 200 per child.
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
            // Goes straight to the purchaser instead of tapping the row; the second grant is
            // refused, seen as unchanged buns and a logged error.
            UnityIAPPurchaser.Instance.BuyProduct(ProductType.CakePackTier2);
            EngineLoop.RunSeconds(1f);
            Assert.All(Player.childs, c => Assert.Equal(1200, c.buns));
            Assert.Contains(Errors, e => e.Contains("already been bought"));
        }
    }
}
