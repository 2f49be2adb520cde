/*
 * Loads one page image from a web URL or a local path into a RawImage, showing a loading bar while
 * it loads. The image is resized to the panel's current width, keeping its aspect ratio, and then
 * IsLoaded is set and the optional callback runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ComicBookPage : MonoBehaviour
{
    [SerializeField]
    private RawImage image;
    [SerializeField]
    private LoadingBar loadBar;

    private Action callback;

    public bool IsLoaded { get; private set; }

    public void LoadPage(string pageUrl, Action callback = null)
    {
        IsLoaded = false;

        loadBar.SetActive(true);

        this.callback = callback;

        if(pageUrl.StartsWith("www"))
        {
            pageUrl = pageUrl.Insert(0, "https://");
        }
        if(!pageUrl.StartsWith("http"))
        {
            pageUrl = pageUrl.Insert(0, "file:///");
        }

        WWW www = new WWW(pageUrl);
        StartCoroutine(WaitForWWW(www));
    }

    private void UpdateImage(Texture2D texture)
    {
        //rescale so it fits screen
        float ratio = (float)texture.height / (float)texture.width;
        // For an 800x1200 texture the ratio is 1.5, so a 500-wide panel becomes 500x750.
        float panelWidth = image.rectTransform.sizeDelta.x;
        image.rectTransform.sizeDelta = new Vector2(panelWidth, panelWidth * ratio);

        image.texture = texture;

        IsLoaded = true;

        if (callback != null)
        {
            callback();
        }
    }

    IEnumerator WaitForWWW(WWW www)
    {
        while (!www.isDone)
        {
            // On error the coroutine stops with the loading bar still shown, IsLoaded false and
            // the callback never run.
            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Couldn't load image! Error: " + www.error);
                yield break;
            }
            loadBar.SetProgress(www.progress);
            yield return null;
        }

        if(!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Couldn't load image! Error: " + www.error);
            yield break;
        }

        loadBar.SetActive(false);

        UpdateImage(www.texture);

        // Disposed only after the texture has been handed to UpdateImage.
        www.Dispose();

        yield break;
    }
}
[Serializable]
public class ComicBookUrl
{
    public string url;
    public int pageCount;
}
