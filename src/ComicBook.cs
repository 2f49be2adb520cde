/*
 * Shows one comic on the bookcase: its cover, its number, a read check mark and a delete button,
 * all tied to the comic's video URL. Init sets the visible state and dims the cover when no stored
 * entry exists for the video's key. The notification handlers registered in Awake react only when
 * the payload equals this book's URL. The cover comes from storage under the image URL's key, or
 * else from a download coroutine that then stores it as JPG.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

public class ComicBook : MonoBehaviour
{
    [SerializeField]
    private string videoUrl;
    [SerializeField]
    private TextMeshPro comicNumber;
    [SerializeField]
    private GameObject checkMark;
    [SerializeField]
    private GameObject deleteButton;
    [SerializeField]
    private SpriteRenderer bookCover;
    [SerializeField]
    private SpriteRendererProgressBar progressBar;

    void Awake()
    {
        progressBar.gameObject.SetActive(false);

        // Every book receives each of these broadcasts and filters them by its own videoUrl;
        // OnDestroy removes them so destroyed books are not called back.
        Notifications.Instance.Register("User finished a comic", ComicFinished);
        Notifications.Instance.Register("Video downloaded", ComicDownloaded);
        Notifications.Instance.Register("Deleted a comic", DeleteCache);
    }

    void OnDestroy()
    {
        Notifications.Instance.Unregister("User finished a comic", ComicFinished);
        Notifications.Instance.Unregister("Video downloaded", ComicDownloaded);
        Notifications.Instance.Unregister("Deleted a comic", DeleteCache);
    }

    public void Init(string videoUrl, string imageUrl, int bookNumber, bool hasRead)
    {
        this.videoUrl = videoUrl;
        comicNumber.text = bookNumber.ToString();
        checkMark.SetActive(hasRead);

        LoadComicCover(imageUrl);

        // A stored entry under the video's key means the video is available locally: cover at full
        // opacity and delete button shown; otherwise the cover is dimmed to alpha 0.4 and there is
        // nothing to delete.
        if (!PVStorage.HasKey(GetComicKey(videoUrl)))
        {
            Color col = bookCover.color;
            col.a = .4f;
            bookCover.color = col;

            deleteButton.SetActive(false);
        }
        else
        {
            deleteButton.SetActive(true);
        }
    }

    public static string GetComicKey(string url)
    {
        string[] parts = url.Split('/');
        return parts[parts.Length - 1];
    }

    public void OpenDeleteConfirmUrl()
    {
        PopupMediator.OpenPopup("ComicConfirmDeletePopup", new ComicConfirmDeleteVO()
        {
            comicUrl = videoUrl
        });
    }

    /// <summary>
    /// Non-string payloads are ignored; a matching URL removes the stored video and returns the
    /// book to the same dimmed state Init uses.
    /// </summary>
    public void DeleteCache(object payload)
    {
        if (payload is string)
        {
            var url = payload as string;
            if (url == videoUrl)
            {
                PVStorage.DeleteKey(GetComicKey(videoUrl));

                Color col = bookCover.color;
                col.a = .4f;
                bookCover.color = col;

                deleteButton.SetActive(false);
            }
        }
    }

    public void OnBookClicked()
    {
        // Only broadcasts the request with this book's video URL; opening the comic is left to
        // listeners.
        Notifications.Instance.Dispatch("Opening comic", videoUrl);
    }

    private void ComicFinished(object payload)
    {
        // `as` yields null for a non-string payload, so it cannot match a set URL.
        var url = payload as string;
        if (url == videoUrl)
        {
            checkMark.SetActive(true);
        }
    }

    private void ComicDownloaded(object payload)
    {
        var url = payload as string;
        if (url == videoUrl)
        {
            // Reverses the dimming from Init or DeleteCache once the video arrives.
            Color col = bookCover.color;
            col.a = 1;
            bookCover.color = col;

            deleteButton.SetActive(true);
        }
    }

    /// <summary>
    /// Falls back to the network in three cases: no stored key, stored bytes returned as null, or
    /// bytes that fail to decode.
    /// </summary>
    private void LoadComicCover(string imageUrl)
    {
        string imageUrlKey = GetComicKey(imageUrl);
        if(PVStorage.HasKey(imageUrlKey))
        {
            var bytes = PVStorage.GetBytes(imageUrlKey, null);
            if(bytes == null)
            {
                Debug.LogError("Error loading image from memory, trying to load from network");
                StartCoroutine(DownloadCoverImage(imageUrl, SetComicCover));
            }
            else
            {
                // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(2, 2);
                if (tex.LoadImage(bytes))
                {
                    Debug.Log("Loaded image from memory");
                    SetComicCover(tex, imageUrl);
                }
                else
                {
                    Debug.LogError("Error converting image to Texture2D, trying to load from network");
                    StartCoroutine(DownloadCoverImage(imageUrl, SetComicCover));
                }
            }
        }
        else
        {
            Debug.Log("Image wasn't found in memory, downloading now!");
            StartCoroutine(DownloadCoverImage(imageUrl, SetComicCover));
        }
    }

    private void SetComicCover(Texture2D texture, string fromUrl)
    {
        Rect rect = bookCover.sprite.rect;
        // Scales pixels per unit by the height ratio so the new sprite keeps the placeholder's
        // world height, e.g. a 100 px placeholder at 100 ppu and a 400 px cover give 400 ppu,
        // still one unit tall.
        float pixelsPerUnit = bookCover.sprite.pixelsPerUnit * (texture.height / bookCover.sprite.rect.height);

        bookCover.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);

        string textureKey = GetComicKey(fromUrl);
        // Writes only when the key is absent, so a cover just loaded from storage is not encoded
        // and saved again.
        if(!PVStorage.HasKey(textureKey))
        {
            PVStorage.SetBytes(textureKey, texture.EncodeToJPG());
        }
    }

    IEnumerator DownloadCoverImage(string imageUrl, Action<Texture2D, string> callback)
    {
        // The bar stays visible for the whole download and is hidden on both the error and success
        // paths.
        progressBar.gameObject.SetActive(true);

        var texture = new Texture2D(2, 2);

        using (WWW www = new WWW(imageUrl))
        {
            while (www.progress < 1f && !www.isDone)
            {
                progressBar.UpdateProgress(www.progress);
                yield return null;
            }

            yield return www;

            // On error the callback is not run, so the cover sprite is left unchanged and nothing
            // is stored.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error downloading cover image: " + www.error);
                progressBar.gameObject.SetActive(false);
                yield break;
            }

            www.LoadImageIntoTexture(texture);
            // The callback is SetComicCover, which both shows and stores the texture.
            callback(texture, imageUrl);

            progressBar.gameObject.SetActive(false);
        }
    }
}
