/*
 * Runs the support page: the FAQ, privacy and credits buttons open popups, and a contact form
 * sends a ticket through the ZenDeskController. Each edit of the email, name or message field
 * re-runs CheckButtonState. That shows the working send button only for a valid form and the
 * disabledSendButton object otherwise. A label also shows the player ID and the app version.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.ZenDesk;
using TMPro;
using UnityEngine.SocialPlatforms;
using System;
using System.Text.RegularExpressions;
using MidaVel.PopupMediator;

public class SupportArea : MonoBehaviour
{
    private const string URL = "https://midavel.zendesk.com/api/v2/requests.json";
    
    [SerializeField] private ZenDeskController zendeskController;

    [SerializeField] private Button faqButton;
    [SerializeField] private Button privacyButton;
    [SerializeField] private Button creditsButton;
    [SerializeField] private Button sendButton;

    [SerializeField] private TMP_InputField emailInput;
    [SerializeField] private TMP_InputField nameInput;
    [SerializeField] private TMP_InputField messageInput;

    [SerializeField] private GameObject disabledSendButton;

    [SerializeField] private TextMeshProUGUI playeridandgameversion;

    void Awake()
    {
        zendeskController.Init(URL);
        // Checked once at start, so an empty form begins with the disabled button shown.
        CheckButtonState();
    }

    void OnEnable()
    {
        faqButton.onClick.AddListener(OnFaqClick);
        privacyButton.onClick.AddListener(OnPrivacyClick);
        creditsButton.onClick.AddListener(OnCreditsClick);
        sendButton.onClick.AddListener(OnSendClick);
        emailInput.onValueChanged.AddListener(OnInputValueChanged);
        nameInput.onValueChanged.AddListener(OnInputValueChanged);
        messageInput.onValueChanged.AddListener(OnInputValueChanged);

        // System.Version parses Application.version and throws if it is not in
        // major.minor[.build[.revision]] form.
        playeridandgameversion.text = $"PlayerID: {PlayerUtility.PlayerID.ToString()}, Version: {new Version(Application.version)}";
    }

    void OnDisable()
    {
        faqButton.onClick.RemoveListener(OnFaqClick);
        privacyButton.onClick.RemoveListener(OnPrivacyClick);
        creditsButton.onClick.RemoveListener(OnCreditsClick);
        sendButton.onClick.RemoveListener(OnSendClick);
        emailInput.onValueChanged.RemoveListener(OnInputValueChanged);
        nameInput.onValueChanged.RemoveListener(OnInputValueChanged);
        messageInput.onValueChanged.RemoveListener(OnInputValueChanged);
    }

    private void OnInputValueChanged(string value)
    {
        CheckButtonState();
    }

    private void CheckButtonState()
    {
        var isValid = IsFormValid();
        sendButton.gameObject.SetActive(isValid);
        disabledSendButton.SetActive(!isValid);
    }

    private bool IsFormValid()
    {
        var emailFieldValid = IsEmail(emailInput.text);
        // Any non-empty text passes, including text made only of spaces.
        var nameFieldValid = nameInput.text != string.Empty;
        var messageFieldValid = messageInput.text != string.Empty;

        var isFormValid = emailFieldValid && nameFieldValid && messageFieldValid;

        return isFormValid;
    }

    // source: https://stackoverflow.com/questions/201323/how-can-i-validate-an-email-address-using-a-regular-expression
    private bool IsEmail(string email)
    {
        // Matching ignores case. The domain needs at least one dot, and its last label must be 2
        // to 24 letters, digits or hyphens, so an address with no dot after the @ or a
        // one-character last label fails. A bracketed four-part dotted IP is also accepted as the
        // domain.
        var isEmail = Regex.IsMatch(email, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);

        return isEmail;
    }

    private void OnFaqClick()
    {
        PopupMediator.OpenPopup("WebViewPopup", new WebViewPopupVO { Url = BackendAdapter.Instance.GetPlatformLinks().faq });
    }

    private void OnPrivacyClick()
    {
        PopupMediator.OpenPopup("WebViewPopup", WebViewPopupVO.PrivacyUrl());
    }

    private void OnCreditsClick()
    {
        PopupMediator.OpenPopup("DradetoCreditsPopup", null);
    }

    private void OnSendClick()
    {
        // With no network the click does nothing and shows no feedback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        var ticket = zendeskController.GetTicket(typeof(DradetoTicket), nameInput.text, emailInput.text, messageInput.text);
        zendeskController.Send(ticket, Callback);
    }

    void Callback(bool success, long responseCode, string data)
    {
        if (success)
        {
            // Setting these texts fires the fields' value-change listeners. With the name now
            // empty, CheckButtonState hides the send button until a name is typed again. The email
            // is kept, and a failed send leaves the form as it was.
            nameInput.text = string.Empty;
            messageInput.text = "Tak! Din besked er blevet sendt.";
        }
    }
}
