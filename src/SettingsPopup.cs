/*
 * Settings popup: Show resizes the background to fit the child box and sets the music and sound
 * toggles from the backend player. It also shows the selected child's avatar and name. Toggle
 * changes are dispatched as "ToggleMusic" and "ToggleSound" notifications. The parent area button
 * closes this popup and opens a captcha popup whose success opens ParentAreaPopup. The child
 * button swaps this popup for child account selection.
 */
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : Popup
{
    [SerializeField]
    private RectTransform BackGroundContent;
    [SerializeField]
    private GameObject userBoxContent;

    [SerializeField]
    private PopupButton closeButton;
    [SerializeField]
    private PopupButton parentAreaButton;

    [SerializeField]
    private PopupButton selectChildButton;
    [SerializeField]
    private PopupToggle musicToggle;
    [SerializeField]
    private PopupToggle soundToggle;

    [SerializeField]
    private Image selectedChildAvatar;

    [SerializeField]
    private TextMeshProUGUI selectedChildName;

    [SerializeField]
    private ChildAvatarLookup childAvatarLookup;


    [SerializeField]
    private float smallContentSize;

    [SerializeField]
    private float bigContentSize;

    void OnEnable()
    {
        availableActions[closeButton.uiAction] = (o) => OnCloseClick();
        availableActions[parentAreaButton.uiAction] = (o) => OpenParentArea();
        availableActions[selectChildButton.uiAction] = (o) => OpenSelectChild();
        // The toggles' payloads are cast to bool, so they must be boxed bools.
        availableActions[musicToggle.uiAction] = (o) => ToggleMusic((bool)o);
        availableActions[soundToggle.uiAction] = (o) => ToggleSound((bool)o);
    }

    public override void Show(object viewObject)
    {
        base.Show(viewObject);

        // The child box is hidden for profiles created by default, and the background width then
        // uses smallContentSize instead of bigContentSize.
        userBoxContent.SetActive(!AccountService.Child.profileData.isDefaultCreated);

        if (userBoxContent.activeSelf)
        {
            BackGroundContent.sizeDelta = new Vector2(bigContentSize, BackGroundContent.sizeDelta.y);
        } else
        {
            BackGroundContent.sizeDelta = new Vector2(smallContentSize, BackGroundContent.sizeDelta.y);
        }
        var commonPlayer = BackendAdapter.Instance.GetPlayer();
        musicToggle.isOn = commonPlayer.music;
        soundToggle.isOn = commonPlayer.sound;

        var profileData = AccountService.Child.profileData;
        if (profileData.gender == Gender.Boy)
        {
            // profileData.avatar indexes the sprite list for the child's gender; a gender other
            // than Boy or Girl leaves the previous sprite in place.
            selectedChildAvatar.sprite = childAvatarLookup.boyAvatarSprites[profileData.avatar];
        } else if (profileData.gender == Gender.Girl)
        {
            selectedChildAvatar.sprite = childAvatarLookup.girlAvatarSprites[profileData.avatar];
        }
        selectedChildName.text = profileData.name;
    }

    void ToggleSound(bool isOn)
    {
        Notifications.Instance.Dispatch("ToggleSound", isOn);

    }

    void ToggleMusic(bool isOn)
    {
        Notifications.Instance.Dispatch("ToggleMusic", isOn);

    }

    void OpenParentArea()
    {
        // The captcha payload carries the texts shown by ParentCaptchaPopup.Show and the callback
        // it runs once solved.
        PopupMediator.ClosePopup("SettingsPopup");
        var payload = new ParentCaptchaVO();
        payload.HeaderTitle = "FORÆLDREOMRÅDET";
        payload.DescriptionTitle = "HER KAN DU:";
        payload.BodyText = "- Købe sjove pakker til dit barns spil,\n- Få månedens tilbud fra Billies Bedste Børneklub\n- Tilføj og administrere børneprofiler\n- Se din profil og få adgang til vouchere\n";
        // Runs after the captcha popup's close call, so the parent area opens in its place.
        payload.OnSuccessCallback = () =>
        {
            PopupUtility.OpenPopup("ParentAreaPopup", null);
        };

        PopupUtility.OpenPopup("ParentCaptchaPopup", payload);
    }

    void OpenSelectChild()
    {
        PopupMediator.ClosePopup("SettingsPopup");
        PopupMediator.OpenPopup("ChildAccountSelectionPopup", null);
    }

    
}
