/*
 * Displays a single text message. ShowMessagePopup plays an alert and dispatches an OpenPopup
 * notification named after this class, carrying the text. The popup system then calls Show. Once
 * hiding finishes, the optional Callback in the view object runs.
 */
using UnityEngine;
using TMPro;
using MidaVel.Plugin.Backend;

namespace MidaVel.PopupMediator
{
  public class MessagePopup : Popup<MessagePopupVO>
  {
    [SerializeField] private TMP_Text message;

    public override void Show(MessagePopupVO viewObject)
    {
      base.Show(viewObject);

      message.text = ViewObject.Message;
    }

    public static void ShowMessagePopup(string message)
    {
      SoundManager.Instance.PlaySound("Alert");
      Notifications.Instance.Dispatch(
        Notifications.OpenPopup,
        new OpenPopupParameters
        {
          PopupName = nameof(MessagePopup),
          ViewObject = new MessagePopupVO
          {
            Message = message
          }
        });
    }

    protected override void OnHideComplete()
    {
      base.OnHideComplete();

      // Runs only after the base hide has completed, and is skipped when no callback was supplied.
      if (ViewObject.Callback != null)
        ViewObject.Callback();
    }
  }
}
