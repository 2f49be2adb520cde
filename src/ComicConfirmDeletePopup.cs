using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;

/// <summary>
/// Asks before a downloaded comic is deleted (prefab "ComicConfirmDeletePopup"); confirming tells the books
/// "Deleted a comic" with the comic's URL, so its book drops the stored video, and closes.
/// </summary>
public class ComicConfirmDeletePopup : Popup<ComicConfirmDeleteVO>
{
    public void ConfirmClicked()
    {
        Notifications.Instance.Dispatch("Deleted a comic", ViewObject.comicUrl);
        OnCloseClick();
    }
}
