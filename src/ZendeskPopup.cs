/*
 * Runs a support-request popup: name, email and message fields gate a submit button, and
 * submitting builds a ticket of the type passed to Show and sends it through the controller. Awake
 * points the controller at the request endpoint before the first button check, and the listeners
 * added in OnEnable re-run validation on every edit. The send callback by default closes the popup
 * whatever the outcome, and subclasses can change both the validation display and the after-submit
 * step.
 */
using System;
using System.Text.RegularExpressions;
using MidaVel.Plugin.ZenDesk;
using MidaVel.PopupMediator;
using UnityEngine;
 using UnityEngine.UI;
 public class ZendeskPopup : Popup<ZenDeskVO>
 {
     private const string URL = "https://midavel.zendesk.com/api/v2/requests.json"; 
     
     [SerializeField] 
     private ZenDeskController zendesk;
     
     [SerializeField] 
     protected Button SubmitButton;
     
     [SerializeField]
     private GameObject SubmitButtonDisabled;
     
     [SerializeField] 
     private Button CloseButton;
     
     [SerializeField] 
     private InputField emailField;
     
     [SerializeField] 
     private InputField nameField;
     
     [SerializeField] 
     private InputField messageField;

     /// <summary>
     /// Set by Show; it must name a subclass of ZenDeskTicket or Submit throws.
     /// </summary>
     protected Type ticketType;
     
     public override void Awake()
     {
         base.Awake();
         zendesk.Init(URL);
         CheckButtonState();
     }

     public override void Show(ZenDeskVO viewObject)
     {
         ticketType = viewObject.ticketType;
         // A non-empty pre-filled message replaces the message field; otherwise the field keeps
         // its text.
         if (!string.IsNullOrEmpty(ViewObject.PreFilledMessage))
         {
             messageField.text = ViewObject.PreFilledMessage;
         }
     }
     
     private void OnEnable()
     {
         CloseButton.onClick.AddListener(OnCloseClick);
         SubmitButton.onClick.AddListener(Submit);
         emailField.onValueChanged.AddListener(OnFieldValueChanged);
         nameField.onValueChanged.AddListener(OnFieldValueChanged);
         messageField.onValueChanged.AddListener(OnFieldValueChanged);
     }

     private void OnDisable()
     {
         CloseButton.onClick.RemoveListener(OnCloseClick);
         SubmitButton.onClick.RemoveListener(Submit);
         emailField.onValueChanged.RemoveListener(OnFieldValueChanged);
         nameField.onValueChanged.RemoveListener(OnFieldValueChanged);
         messageField.onValueChanged.RemoveListener(OnFieldValueChanged);
     }

     private void OnFieldValueChanged(string value)
     {
         CheckButtonState();
     }
     
     /// <summary>
     /// Without network reachability the tap does nothing. The button is disabled before sending so
     /// a second tap can't send a duplicate ticket while the request is under way.
     /// </summary>
     private void Submit()
     {
         if (Application.internetReachability != NetworkReachability.NotReachable)
         {
             if (ticketType.IsSubclassOf(typeof(ZenDeskTicket)))
             {
                 SubmitButton.interactable = false;
                 var ticket = zendesk.GetTicket(ticketType, nameField.text, emailField.text, messageField.text);
                 zendesk.Send(ticket, Callback);
             }
             else
             {
                 throw new InvalidCastException("Please supply a proper ticket type");
             }
         }      
     }

     private void Callback(bool success, long responseCode, string data)
     {
         OnTickedSubmitted(success);
     }
     protected virtual void OnTickedSubmitted(bool success)
     {
         OnCloseClick();
     }

     /// <summary>
     /// Case-insensitive match of the whole string against the pattern below; false leaves the form
     /// invalid.
     /// </summary>
     private bool IsEmail(string email)
     {
         return Regex.IsMatch(email, @"^(?(" + "\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))" +
                                     @"|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)" +
                                     @"(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*" +
                                     @"\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
     }
     
     /// <summary>
     /// Valid when the email matches and both name and message are non-empty; whitespace alone
     /// counts as text.
     /// </summary>
     protected bool IsFormValid() => 
         IsEmail(emailField.text) && nameField.text != string.Empty && messageField.text != string.Empty;

     /// <summary>
     /// Swaps the live submit button for its disabled placeholder; empty is true when the form is
     /// valid, which shows the real button.
     /// </summary>
     protected virtual void CheckButtonState()
     {
         var empty = IsFormValid();
         SubmitButton.gameObject.SetActive(empty);
         SubmitButtonDisabled.SetActive(!empty);
     }
 }
