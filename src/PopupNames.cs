/// <summary>
/// Constant for the names of the prefabs of the popups
/// </summary>
public static class PopupNames
{
    /// <summary>
    /// Each value matches its field name character for character. These are const strings, so the
    /// compiler copies them into every calling assembly, and changing a value needs those callers
    /// rebuilt.
    /// </summary>
    public const string DialogPopup = "DialogPopup";
    public const string MessagePopup = "MessagePopup";
    public const string WebViewPopup = "WebViewPopup";
    public const string ZendeskPopup = "ZendeskPopup";
    public const string SignupPopup = "SignupPopup";
    public const string VoucherPopup = "VoucherPopup";
    /// <summary>
    /// Separate from VoucherPopup; the two strings differ only by the Horizontal suffix, so each
    /// layout has its own name.
    /// </summary>
    public const string VoucherPopupHorizontal = "VoucherPopupHorizontal";
    public const string MelririxAdsPopup = "MelririxAdsPopup";
    public const string GameEndingPopup = "GameEndingPopup";
    public const string GameFinishedPopup = "GameFinishedPopup";
    public const string MoreGamesPopup = "MoreGamesPopup";
    public const string CreditsPopup = "CreditsPopup";
    public const string IngameShopPopup = "IngameShopPopup";
    public const string PrePurchaseConfirmationPopup = "PrePurchaseConfirmationPopup";
    public const string PurchaseConfirmationPopup = "PurchaseConfirmationPopup";
    public const string InsufficientBunsPopup = "InsufficientBunsPopup";
    public const string BunRewardPopup = "BunRewardPopup";
    public const string ParentCaptchaPopup = "ParentCaptchaPopup";
    public const string ParentAreaPopup = "ParentAreaPopup";
    public const string MiniGameModePopup = "MiniGameModePopup";
    public const string IAPPurchasePopup = "IAPPurchasePopup";
    public const string DownloadWithDataPopup = "DownloadWithDataPopup";
    public const string NoInternetPopup = "NoInternetPopup";
    /// <summary>
    /// Separate from NoInternetPopup above; the two strings are not interchangeable.
    /// </summary>
    public const string ComicNoInternetPopup = "ComicNoInternetPopup";
    public const string IAPPurchaseSuccessPopup = "IAPPurchaseSuccessPopup";
    public const string SettingsPopup = "SettingsPopup";
    public const string NewKeyPopup = "NewKeyPopup";
    public const string ChildAccountSelectionPopup = "ChildAccountSelectionPopup";
    public const string PreLoginFlowPopup = "PreLoginFlowPopup";
    public const string BarcodePopup = "BarcodePopup";
    public const string DradetoCreditsPopup = "DradetoCreditsPopup";
    public const string DradetoMessagePopup = "DradetoMessagePopup";
    public const string AddChildFlowPopup = "AddChildFlowPopup";
    public const string ReviewPopup = "ReviewPopup";
    public const string ReviewTextPopup = "ReviewTextPopup";
    public const string ComicConfirmDeletePopup = "ComicConfirmDeletePopup";
    public const string IAPRestoredSuccessPopup = "IAPRestoredSuccessPopup";
    public const string LoginMessagePopup = "LoginMessagePopup";
    public const string AllowPushNotificationsPopup = "AllowPushNotificationsPopup";
    public const string TurtleGameShopPopup = "TurtleGameShopPopup";
    /// <summary>
    /// This value uses "Children" while the next two entries use "Childrens"; keep each spelling
    /// exactly as it is when editing or comparing names.
    /// </summary>
    public const string ChildrenClubSignupEnterEmail = "ChildrenClubSignupEnterEmail";
    public const string ChildrensClubSignupCompletedPopup = "ChildrensClubSignupCompletedPopup";
    /// <summary>
    /// Like ChildrenClubSignupEnterEmail, this value has no Popup suffix, unlike most entries, so
    /// do not add the suffix when deriving a name from a field.
    /// </summary>
    public const string WeeklySpecialOffer = "WeeklySpecialOffer";
    public const string ChildrensClubPreSignupPopup = "ChildrensClubPreSignupPopup";
    public const string BilkajagtenIntroPopup = "BilkajagtenIntroPopup";
    public const string BilkajagtenPopup = "BilkajagtenPopup";
    public const string BilkajagtenWrongAnswerPopup = "BilkajagtenWrongAnswerPopup";
    public const string BilkajagtenNoMoreTriesPopup = "BilkajagtenNoMoreTriesPopup";
    public const string BilkajagtenAlreadyGuessedPopup = "BilkajagtenAlreadyGuessedPopup";
    /// <summary>
    /// The class holds only constants and exposes no list of them, so code that needs every popup
    /// name must list the names itself.
    /// </summary>
    public const string DradetoZendeskPopup = "DradetoZendeskPopup";
}
