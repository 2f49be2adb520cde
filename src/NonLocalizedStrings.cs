/// <summary>
/// Fixed Danish-language texts for the coin shop and its purchase items, purchase results,
/// connection and update errors, sharing, login buttons, and version and player-ID labels. Entries
/// with {0} are format strings expecting one argument, such as a coin count, version or player ID.
/// All members but IAPShopHeader are constants that can't change at run time; IAPShopHeader is an
/// internal static field, so only code in the same assembly can see it, and that code can reassign
/// it.
/// </summary>
public class NonLocalizedStrings
{
    internal static string IAPShopHeader = "MØNT BUTIK";
    public const string PurchaseSuccessfulHeader = "Køb \n gennemført";
    public const string DiamondsBoughtMessage = "Du har modtaget {0} mønter";
    public const string RemoveAdsBoughtMessage = "Reklamer er blevet fjernet";
    public const string CantConnectToInternet = "Forbindelse til internettet mislykkedes";
    public const string CantConnectToIapStore = "Forbindelse til butikken mislykkedes. Kontroller din internetforbindelse";
    public const string IapPurchaseFailed = "Der opstod en fejl ved køb. Prøv venligst igen";
    public const string iapOfferTitle = "Ok mange diamanter";
    public const string iap1Title = "Mange diamanter";
    public const string iap2Title = "Endu flere mange diamanter";
    public const string iap3Title = "Så mange diamanter at du ikke kan se dem";
    public const string iap4Title = "Så mange diamanter at du ikke kan se dem..........";
    public const string iap5Title = "Så mange diamanter at du ikke kan se dem.................";
    public const string iapAdsTitle = "Fjern reklamer";
    public const string iapStarterTitle = "Starter pack";
    public const string StarterPackBoughtMessage = "Startpakke købt. Du har modtaget {0} mønter";
    public const string LogIn = "LOG IND";
    public const string GameNeedsUpdate = "Der er kommet en ny opdatering til spillet og du skal opdatere for at kunne spille videre.";
    public const string DeviceTokenFailed = "Du er stødt på et problem med vores server. Vær sikker på at du er online og prøv igen om lidt. Vi beklager fejlen.";
    public const string NativeShareText = "Hej! Kan du slå min score i Power Per? https://app.adjust.com/TRACKER_TOKEN";
    public const string LogIn_Button = "Log ind";
    public const string LogOut_Button = "Log ud";
    public const string VersionStringFormatter = "Version: {0}";
    public const string PlayerIDFormatter = "PlayerID: {0}";
}
