/*
 * Fills the purchase success popup from the view object built by IAPMediator. It wires both
 * buttons to close, plays a sound, upper-cases the header and shows the message. When a product
 * name is given, it is parsed back into a ProductType to pick the large pack sprite from an
 * IAPSprites component on the same object. When no name is given, the pack image is hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MidaVel.IAP.PVIAPProducts;

    public class IAPPurchaseSuccessPopup : MidaVel.PopupMediator.Popup<IAPPurchaseSuccessPopupVO>
    {
        public TextMeshProUGUI headerText;
        public TextMeshProUGUI messageText;

        public Image purchasePack;

        public PopupButton closeButton;
        public PopupButton confirmButton;

        public override void Show(IAPPurchaseSuccessPopupVO viewObject)
        {
            base.Show(viewObject);

            // Both buttons map to the same close action, so confirming and closing behave alike.
            availableActions[closeButton.uiAction] = o => OnCloseClick();
            availableActions[confirmButton.uiAction] = o => OnCloseClick();

            SoundManager.Instance.PlaySound("OpenShop");

            headerText.text = viewObject.Header.ToUpper();

            if (!string.IsNullOrEmpty(viewObject.pvProduct))
            {
                // Enum.Parse throws ArgumentException if the name matches no ProductType;
                // IAPMediator passes ProductType.ToString(), so its names parse back to the same
                // value.
                ProductType type = (ProductType)System.Enum.Parse(typeof(ProductType), viewObject.pvProduct);
                switch (type)
                {
                    case ProductType.CakePackTier1:
                    case ProductType.CakePackTier2:
                    case ProductType.CakePackTier3:
                    case ProductType.CakePackTier4:
                    case ProductType.CakePackTier5:
                    case ProductType.CakePackTier6:
                    case ProductType.CakePackTier7:
                    case ProductType.DinnerPackTier1:
                    case ProductType.DinnerPackTier2:
                    case ProductType.DinnerPackTier3:
                    case ProductType.DinnerPackTier4:
                    case ProductType.DinnerPackTier5:
                    case ProductType.DinnerPackTier6:
                    case ProductType.DinnerPackTier7:
                    case ProductType.FlipPackTier1:
                    case ProductType.FlipPackTier2:
                    case ProductType.FlipPackTier3:
                    case ProductType.FlipPackTier4:
                    case ProductType.BuildPackTier1:
                    case ProductType.BuildPackTier2:
                    case ProductType.BuildPackTier3:
                    case ProductType.SortingPackTier1:
                    case ProductType.SortingPackTier2:
                    case ProductType.SortingPackTier3:
                        // For the listed pack types the sprite and message are set without
                        // changing the image's active state.
                        purchasePack.sprite = GetComponent<IAPSprites>().GetLargeSprite(type);
                        messageText.text = viewObject.Message;
                        break;
                    default:
                        purchasePack.sprite = GetComponent<IAPSprites>().GetLargeSprite(type);
                        purchasePack.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                purchasePack.gameObject.SetActive(false);
            }

            // Set after the branch in every case, so the message shows even when no product is
            // given.
            messageText.text = viewObject.Message;
        }
    }
