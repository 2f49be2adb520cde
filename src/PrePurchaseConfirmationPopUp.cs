/*
 * Asks the player to confirm buying a shop item for buns. Show fills the cost labels from the
 * item's price, then shows either the buy button or the insufficient-funds button, depending on
 * the current bun balance. The confirm and buy buttons both lead to BuyPressed, which checks the
 * balance again. BuyClicked then dispatches the purchase event, refreshes the bun widget with
 * animation, runs the item's bought action and swaps to the purchase confirmation popup.
 */
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using MidaVel.Plugin.Backend;
using JalveRa.Interfaces;
using RalneLia.Popups;

public class PrePurchaseConfirmationPopup : Popup<PrePurchaseConfirmationVO>
{
    [SerializeField]
    PopupButton confirmButton;
   
	[SerializeField]
	TextMeshProUGUI costLabel;

    [SerializeField]
	TextMeshProUGUI titleLabel;

	[SerializeField]
	TextMeshProUGUI descriptionLabel;

	[SerializeField]
	TextMeshProUGUI bunCostBuyLabel;

	[SerializeField]
	TextMeshProUGUI bunCostInsufficientLabel;

	[SerializeField]
	PopupButton buyButton;

	[SerializeField]
	PopupButton insufficientFundsButton;

    int itemCost;
    IngameShopItemData itemData;

	public override void Show(PrePurchaseConfirmationVO viewObject)
	{
		itemData = viewObject.data;
		bunCostBuyLabel.text = viewObject.data.price.ToString();
		bunCostInsufficientLabel.text = viewObject.data.price.ToString();
		// The price is kept for both balance checks, at show time and at click time.
		itemCost = viewObject.data.price;
		base.Show(viewObject);
        itemData = viewObject.data;
        costLabel.text = itemData.price.ToString();
		availableActions [confirmButton.uiAction] = (o) => {
            BuyPressed();
		};
        int buns = AccountService.Child.buns;
        // For example, a price of 50 with 40 buns hides buy and shows the insufficient-funds
        // button, which opens InsufficientBunsPopup.
        if (buns >= itemCost)
        {
            buyButton.gameObject.SetActive(true);
            insufficientFundsButton.gameObject.SetActive(false);
        }
        else
        {
			buyButton.gameObject.SetActive(false);
			insufficientFundsButton.gameObject.SetActive(true);
        }

            availableActions [buyButton.uiAction] = (o) => {
                BuyPressed();
            };
            availableActions [insufficientFundsButton.uiAction] = (o) => {
                InsufficientFundsClicked();
            };

    }

	void BuyClicked()
	{
        Notifications.Instance.DispatchGameEvent(new BuyIngameItemEvent { childId = AccountService.Child.guid, id = itemData.id, price = itemData.price });

        Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget
        {
            animateCount = true,
            getCount = () => AccountService.Child.buns
        });

        itemData.OnBoughtAction();
        PopupMediator.ClosePopup(this);
        // This opens 1 second later, using ViewObject, which still holds the item shown.
        PopupUtility.OpenPopupDelayed("PurchaseConfirmationPopup", 1f, new PurchaseConfirmationVO { data = ViewObject.data });
	}

	void BuyPressed()
	{
        // confirmButton is bound whatever the balance, so this check is what stops a purchase with
        // too few buns.
        if (AccountService.Child.buns >= itemCost)
        {
            BuyClicked();
        }
	}

	void InsufficientFundsClicked()
	{
		PopupMediator.OpenPopup("InsufficientBunsPopup");
	}

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
    }
}
