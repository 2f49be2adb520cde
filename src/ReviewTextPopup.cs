/*
 * Feedback form that sends name, email and message through the zendesk controller. Awake
 * initializes the controller with the endpoint and sets Send's initial visibility. OnEnable and
 * OnDisable add and remove matching listeners, so each field edit re-checks the form and Send
 * submits it. Send is shown only while the email matches the pattern and the name and message are
 * non-empty. When sending finishes, Callback closes this popup.
 */
using MidaVel.Plugin.ZenDesk;
using MidaVel.PopupMediator;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class ReviewTextPopup : MidaVel.PopupMediator.Popup
{
  private const string URL = "https://helpdesk.example/api/v2/requests.json";

  [SerializeField] private ZenDeskController zendesk;

  [SerializeField] protected PopupButton Send;
  [SerializeField] protected PopupButton Later;
  [SerializeField] protected PopupButton closeButton;

  [SerializeField] private InputField emailField;
  [SerializeField] private InputField nameField;
  [SerializeField] private InputField MessageField;

  [SerializeField] protected string typeName;

  public override void Awake()
  {
    base.Awake();

    zendesk.Init( URL );

    // Runs once so Send starts hidden for an empty form, before any field changes.
    CheckButtonState();
  }
  
  void OnEnable() 
  {
    Send.onClick.AddListener( Submit );
    MessageField.onValueChanged.AddListener( OnFieldChanged );
    emailField.onValueChanged.AddListener( OnFieldChanged );
    nameField.onValueChanged.AddListener( OnFieldChanged );

    // Closing here shuts both this form and the ReviewPopup that opened it.
    availableActions[ closeButton.uiAction ] = o => ShutdownPopups();
  }

  public void ShutdownPopups()
  {
    PopupUtility.ClosePopup( "ReviewTextPopup" );
    PopupUtility.ClosePopup( "ReviewPopup" );
  }
  
  /// <summary>
  /// Mirrors OnEnable exactly, so enabling the form again doesn't stack duplicate listeners.
  /// </summary>
  void OnDisable() 
  {
    Send.onClick.RemoveListener( Submit );
    MessageField.onValueChanged.RemoveListener( OnFieldChanged );
    emailField.onValueChanged.RemoveListener( OnFieldChanged );
    nameField.onValueChanged.RemoveListener( OnFieldChanged );
  }

  void OnFieldChanged( string _ )
  {
    CheckButtonState();
  }

  /// <summary>
  /// Closes the form whatever the result. responseCode and data are not read here.
  /// </summary>
  void Callback( bool success, long responseCode, string data )
  {
    if( success )
    {
      OnCloseClick();
    }
    else
    {
      OnCloseClick();
    }
  }
  void Submit()
  {
    // When there is no connection, Submit does nothing and the form stays open.
    if( Application.internetReachability != NetworkReachability.NotReachable )
    {
      // typeName is resolved with Type.GetType. A name that can't be found gives null, which is
      // what GetTicket then receives.
      var ticket = zendesk.GetTicket( Type.GetType( typeName ),
        nameField.text,
        emailField.text,
        MessageField.text );

      PopupUtility.ClosePopup( "ReviewPopup" );
      zendesk.Send( ticket, Callback );
      PopupUtility.ClosePopup( "ReviewPopup" );
    }
  }

  bool IsEmail(string email)
  {
    // IgnoreCase lets uppercase letters match the lowercase character ranges in the pattern.
    return Regex.IsMatch( email, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
        RegexOptions.IgnoreCase );
  }

  bool IsFormValid()
  {
    bool mail = IsEmail( emailField.text );
    // Only an exactly empty string fails, so whitespace counts as filled in.
    bool name = nameField.text != string.Empty;
    bool message = MessageField.text != string.Empty;

    return ( mail && name && message );
  }

  void CheckButtonState()
  {
    var valid = IsFormValid();
    Send.gameObject.SetActive( valid );
  }
}
