/*
 * Opens the native share sheet with plain text, either text from the caller or the configured
 * invite message and link joined by a newline.
 */
using UnityEngine;

public class ShareHelper : MonoBehaviour
{
    [SerializeField]
    private string defaultShareMessage;

    [SerializeField]
    private string link;

    public void ShareText(string text)
    {
        NativeShare.Share(text, null, null, null, "text/plain", true, string.Empty);
    }

    public void ShareInvite()
    {
        var text = defaultShareMessage + "\n" + link;
        NativeShare.Share(text, null, null, null, "text/plain", true, string.Empty);
    }
}
