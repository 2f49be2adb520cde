/*
 * Parent section popup with five toggles, each switching which ParentArea is shown, starting on
 * the account area. Each Show also starts a coroutine that fetches an offer expiration date. If
 * that date is valid and not past, the coroutine downloads the offer image onto the offer button.
 * A failure before the image step shows a Danish message in infoText and disables the offer
 * button. A valid date is stored in the static CachedOfferExpirationDate.
 */
using MidaVel.PopupMediator;
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ParentAreaPopup : Popup
{
    [SerializeField]
    private PopupButton backButton;
    [SerializeField]
    private PopupButton closeButton;

    [SerializeField]
    private Button offerButton;

    [SerializeField]
    private Toggle advantagesToggle;
    [SerializeField]
    private Toggle shopToggle;
    [SerializeField]
    private Toggle clubToggle;
    [SerializeField]
    private Toggle accountToggle;
    [SerializeField]
    private Toggle supportToggle;

    [SerializeField]
    private ParentArea advantagesArea;
    [SerializeField]
    private ParentArea shopArea;
    [SerializeField]
    private ParentArea clubArea;
    [SerializeField]
    private ParentArea accountArea;
    [SerializeField]
    private ParentArea supportArea;

    [SerializeField]
    private TextMeshProUGUI infoText;

    private Texture2D downloadedTexture;

    /// <summary>
    /// The area currently open; OnToggleClick closes it before opening the next one.
    /// </summary>
    private ParentArea activeArea;

    /// <summary>
    /// Static, so a date read by one instance stays available after the popup closes. It holds the
    /// cleaned text, not a parsed DateTime.
    /// </summary>
    public static string CachedOfferExpirationDate = string.Empty;

    public const string OFFER_IMAGE_URL = "https://drive.google.com/uc?export=download&id=YOUR_OFFER_IMAGE_FILE_ID";
    public const string OFFER_EXPIRATION_DATE_URL = "https://drive.google.com/uc?export=download&id=YOUR_OFFER_EXPIRATION_DATE_FILE_ID";

    public override void Show(object viewObject)
    {
        base.Show(viewObject);
        PVAdjust.Instance.FireAdjustEvent(PVAdjust.AdjustEvents.ParentAreaAccessed);
        advantagesToggle.onValueChanged.AddListener((b) => OnToggleClick(advantagesArea, b));
        shopToggle.onValueChanged.AddListener((b) => OnToggleClick(shopArea, b));
        clubToggle.onValueChanged.AddListener((b) => OnToggleClick(clubArea, b));
        accountToggle.onValueChanged.AddListener((b) => OnToggleClick(accountArea, b));
        supportToggle.onValueChanged.AddListener((b) => OnToggleClick(supportArea, b));

        shopArea.CloseArea();
        clubArea.CloseArea();
        accountArea.OpenArea();
        supportArea.CloseArea();

        // Matches the area opened just above, so the first toggle change closes it.
        activeArea = accountArea;

        availableActions[backButton.uiAction] = (o) => OnBackClick();
        availableActions[closeButton.uiAction] = (o) => OnCloseClick();
        PrepareOfferData();
    }

    void OnBackClick()
    {

    }

    void OnToggleClick(ParentArea area, bool value)
    {
        // Toggles turning off are ignored; only the one turning on swaps areas and plays the click
        // sound.
        if(!value)
        {
            return;
        }

        if(activeArea != null)
        {
            activeArea.CloseArea();
        }
        area.OpenArea();
        activeArea = area;
        SoundManager.Instance.PlaySound("ButtonClick");
    }

    void PrepareOfferData()
    {
        StartCoroutine(DownloadOfferData(OFFER_IMAGE_URL));
    }

    private IEnumerator DownloadOfferData(string MediaUrl)
    {
        string errorMessage = string.Empty;

        // The date is fetched first; the image is requested only if the date check passes.
        UnityWebRequest offerExpirationDateRequest = UnityWebRequest.Get(OFFER_EXPIRATION_DATE_URL);
        yield return offerExpirationDateRequest.SendWebRequest();


        if (offerExpirationDateRequest.isNetworkError || offerExpirationDateRequest.isHttpError)
        {
            errorMessage = "Vi kan ikke hente månedens tilbud lige nu.\nPrøv igen senere.";
            Debug.LogError("HTTP ERROR " + offerExpirationDateRequest.responseCode + " When trying to get exp. date");
        }
        else
        {

            // The bytes are decoded as UTF-16 little-endian (Encoding.Unicode), and left-to-right
            // marks are trimmed from both ends.
            var dateString = System.Text.Encoding.Unicode.GetString(offerExpirationDateRequest.downloadHandler.data).Trim(new char[] { '\u200E' });
            
            // Removes every character except ASCII letters, digits, space and hyphen, leaving text
            // such as "5-3-2030".
            Regex rgx = new Regex("[^a-zA-Z0-9 -]");
            dateString = rgx.Replace(dateString, string.Empty);
            // d-M-yyyy accepts a one- or two-digit day and month, so "5-3-2030" parses as 5 March
            // 2030 at midnight.
            if (DateTime.TryParseExact(dateString, "d-M-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime offerDate))
            {
                var currentDate = DateTime.Now;

                // The parsed date is midnight, so on the expiry day itself any time after midnight
                // counts as expired.
                if (offerDate < currentDate)
                {
                    errorMessage = "Der er desværre ikke noget tilbud lige nu.\nPrøv igen senere.";
                    Debug.LogError("OFFER EXPIRED");
                }
                else
                {
                    CachedOfferExpirationDate = dateString;
                }
            } else
            {
                errorMessage = "Der er desværre ikke noget tilbud lige nu.\nPrøv igen senere.";
                Debug.LogError("CAN'T PARSE OFFER AS DATETIME. FORMAT IS WRONG, OR THERE ARE ILLEGAL CHARACTERS.");
            }
                
        }


        // Any date failure stops here, so no image request is made.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            infoText.text = errorMessage;
            infoText.gameObject.SetActive(true);
            offerButton.interactable = false;
            yield break;
        }


        UnityWebRequest what = UnityWebRequestTexture.GetTexture(OFFER_IMAGE_URL);
        yield return what.SendWebRequest();

        if (what.isNetworkError || what.isHttpError)
        {
            errorMessage = "Vi kan ikke hente månedens tilbud lige nu.\nPrøv igen senere.";
            Debug.LogError("HTTP ERROR " + what.responseCode + " When trying to get offer image");
        }
        else
        {
            infoText.gameObject.SetActive(false);
            downloadedTexture = DownloadHandlerTexture.GetContent(what);
            Image imageComponent = offerButton.GetComponent<Image>();
            // The sprite covers the whole texture, pivots at its centre and uses 100 pixels per
            // unit.
            imageComponent.sprite = Sprite.Create(downloadedTexture, new Rect(0, 0, downloadedTexture.width, downloadedTexture.height), new Vector2(0.5f, 0.5f), 100);
            imageComponent.type = Image.Type.Simple;
            offerButton.interactable = true;
        }
    }
}
