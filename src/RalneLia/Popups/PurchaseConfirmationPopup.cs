/*
 * Shows the bought item's sprite and plays the purchase success sound, whose name is picked in the
 * inspector from the sound constants.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.PopupMediator;


namespace RalneLia.Popups
{
    public class PurchaseConfirmationPopup : Popup<PurchaseConfirmationVO>
    {
        [SerializeField]
        private Image packIconImage;

        [ConstStringPicker(typeof(SoundNames.Sounds))]
        [SerializeField]
        private string purchaseSuccessSound;

        private int itemCost;

        private IngameShopItemData itemData;

        public override void Show(PurchaseConfirmationVO vo)
        {
            base.Show(vo);
            packIconImage.sprite = ViewObject.data.sprite;
            SoundManager.Instance.PlaySound(purchaseSuccessSound);
        }
    }
}
