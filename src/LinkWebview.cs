/*
 * Asset for one link: OnClick builds the final URL and opens it in the system browser inside the
 * editor, or elsewhere by dispatching OpenPopup for WebViewPopup.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;

[CreateAssetMenu(menuName = "Utilities/WebviewLink", fileName = "WebviewLink", order = 99)]
public class LinkWebview : ScriptableObject {

    public string linkName;
    public string url;
    public bool addPlugin;
    public void OnClick()
    {
        // create url combiningrelative path with BaseURL
        string finalUrl = url;
        
        // Relative paths are joined to the auth base URL and always get the plugin parameter;
        // absolute ones get it only when addPlugin is set.
        if (!finalUrl.StartsWith("http"))
        {
            finalUrl = PVSettings.AuthWebBaseURL + url;
            finalUrl = AddPlugin(finalUrl);
        }
        else if (addPlugin)
        {
            finalUrl = AddPlugin(finalUrl);
        }

        // A brace marks a slot for the user token; if the format string is malformed, the URL is
        // kept as built.
        if (finalUrl.Contains("{"))
        {
            try
            {
                finalUrl = string.Format(finalUrl, MidaVel.Plugin.IdentityBackend.Instance.UserToken);
            }
            catch (System.FormatException)
            {

            }
        }

        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL(finalUrl);
        }
        else
        {
            Notifications.Instance.Dispatch("OpenPopup", new OpenPopupParameters { PopupName = "WebViewPopup", ViewObject = new WebViewPopupVO { Url = finalUrl } });
        }
    }

    private string AddPlugin(string url)
    {
        string f = url;
        string plugin = "&plugin=" + PVSettings.PluginID;
        // The parameter goes before any fragment: with plugin ID 7, "a?x=1#top" becomes
        // "a?x=1&plugin=7#top".
        int index = f.IndexOf("#");
        if (index > -1)
        {

            f = f.Insert(index, plugin);
        }
        else
        {
            f += plugin;
        }
        return f;
    }
}
