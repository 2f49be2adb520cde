    /*
     * Shows the purchases-restored popup; its only behavior is routing both its close and confirm
     * buttons to the base close action.
     */
    using MidaVel.PopupMediator;

    public class IAPRestoredSuccessPopup : Popup<IAPRestoredSuccessPopupVO>
    {
        public PopupButton closeButton;
        public PopupButton confirmButton;

        public override void Show(IAPRestoredSuccessPopupVO viewObject)
        {
            base.Show(viewObject);

            availableActions[closeButton.uiAction] = o => OnCloseClick();
            availableActions[confirmButton.uiAction] = o => OnCloseClick();
        }
    }
