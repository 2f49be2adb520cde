/*
 * Shows an error message popup whose callback opens a support ticket popup with the DradetoTicket
 * type and a pre-filled message.
 */
using UnityEngine;

public class DuplicateUserListener : MonoBehaviour
{
    public void DuplicateUserErrorReceived()
    {
        DradetoMessagePopup.ShowMessagePopup("Der er desværre sket en fejl. Kontakt vores support, som vil hjælpe med at fikse problemet!", null, OpenSupportPopup);
    }

    void OpenSupportPopup()
    {
        PopupUtility.OpenPopup("DradetoZendeskPopup",  new ZenDeskVO { ticketType = typeof(DradetoTicket), PreFilledMessage = "[AUTO-UDFYLDT]\nKode 409 modtaget ved oprettelse af ny bruger.\nHjælp ønskes. På forhånd tak!"});
    }
}
