/*
 * A popup that shows a message and, on OK or Cancel, stores the pressed button in its view object
 * before closing.
 */
using TMPro;
using UnityEngine;

namespace MidaVel.PopupMediator
{
    public class DialogPopup : Popup<DialogPopupVO>
    {
        [SerializeField]
        private TMP_Text message;

        public override void Show(DialogPopupVO viewObject)
        {
            base.Show(viewObject);

            message.text = viewObject.Message;
        }

        public void OKClicked()
        {
            // Reading into a local, setting the field and writing it back carries the change into
            // ViewObject whether the view object is a struct or a class.
            var newVO = ViewObject;
            newVO.ButtonPressed = DialogButtons.OK;
            ViewObject = newVO;
            
            OnCloseClick();
        }

        public void CancelClicked()
        {
            var newVO = ViewObject;
            newVO.ButtonPressed = DialogButtons.Cancel;
            ViewObject = newVO;
            
            OnCloseClick();
        }
    }
}
