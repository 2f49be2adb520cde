/*
 * Takes a photo of the cake area and saves it to the device gallery. The camera button starts a
 * coroutine that blocks cake interaction, hides the UI, and spawns frame overlays. It then reads
 * the screen region between two corner transforms into a texture and saves it as a PNG named from
 * UTC time. The save callback plays sounds and fades the flash image. Hidden objects return when
 * 'Closing Screenshot' arrives, and the button is locked while the cake is being destroyed.
 */
using System;
using System.Collections;
using System.Text;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

public class CakeCameraButton : UIView
{
    [Header("References")]
    [SerializeField]
    private PopupButton cameraButton;

    [SerializeField]
    private Transform uiLayer;
    [SerializeField]
    private Transform bottomLeftScreenshotCorner;
    [SerializeField]
    private Transform topRightScreenshotCorner;
    [SerializeField]
    private Image cameraButtonImage;
    [SerializeField]
    private Image flashFader;
    [SerializeField]
    private GameObject imageFramePrefab;
    [SerializeField]
    private GameObject shadowFramePrefab;
    [SerializeField]
    private GameObject[] disabledObjectsForScreenshot;

    [SerializeField]
    private SoundEvent cakePhotoTaken;
    
    /// <summary>
    /// Instances spawned for one capture. The shadow frame is destroyed on save or refusal; the
    /// image frame is destroyed here only on refusal.
    /// </summary>
    private Texture2D screenshot;
    private GameObject shadowFrameInstance;
    private GameObject frameInstance;

    [Header("Settings")]
    [SerializeField]
    private float flashFadeTime = 0.5f;

    public override void OnEnable()
    {
        base.OnEnable();
        Notifications.Instance.Register("Closing Screenshot", ScreenshotDone);
        Notifications.Instance.Register("CakeDestructionInProgress", CakeDestructionInProgress);
        Notifications.Instance.Register("CakeDestructionCompleted", CakeDestructionCompleted);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        Notifications.Instance.Unregister("Closing Screenshot", ScreenshotDone);
        Notifications.Instance.Unregister("CakeDestructionInProgress", CakeDestructionInProgress);
        Notifications.Instance.Unregister("CakeDestructionCompleted", CakeDestructionCompleted);
    }

    void CakeDestructionInProgress(object payload)
    {
        cameraButton.interactable = false;
    }

    void CakeDestructionCompleted(object payload)
    {
        cameraButton.interactable = true;
    }

    private void Start()
    {
        // Fills the camera button's entry in UIView's action table, which Awake set to null. The
        // photo runs as a coroutine because it waits across frames.
        availableActions[cameraButton.uiAction] = (o) =>
        {
            StartCoroutine(TakeScreenshot());
        };
    }

    private void ScreenshotDone(object payload)
    {
        SetObjectsActive(true);
    }

    private IEnumerator TakeScreenshot()
    {
        Notifications.Instance.Dispatch("Disabled cake interaction");

        shadowFrameInstance = Instantiate(shadowFramePrefab);
        // After a granted save these objects stay hidden until 'Closing Screenshot' calls
        // ScreenshotDone.
        SetObjectsActive(false);

        yield return new WaitForSeconds(0.75f);

        frameInstance = Instantiate(imageFramePrefab);
        
        // ReadPixels has to read a fully rendered frame, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        Vector2 bottomLeft;
        Vector2 topRight;
        GetCameraScreenshotCorners(out bottomLeft, out topRight);

        // Pixel size comes from the clamped corners; corners at (100, 200) and (740.6, 900) give
        // 640 by 700.
        int width = Mathf.FloorToInt(topRight.x - bottomLeft.x);
        int height = Mathf.FloorToInt(topRight.y - bottomLeft.y);

        screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Copies the screen rectangle into the texture at its origin; Apply uploads the pixels.
        screenshot.ReadPixels(new Rect(bottomLeft, new Vector2(width, height)), 0, 0);
        screenshot.Apply();

        // The file name reads Cake_hour-minute-second_day-month-year.png with unpadded fields, so
        // 9:05:03 starts Cake_9-5-3_.
        StringBuilder sb = new StringBuilder("Cake_");
        sb.Append(DateTime.UtcNow.Hour);
        sb.Append("-");
        sb.Append(DateTime.UtcNow.Minute);
        sb.Append("-");
        sb.Append(DateTime.UtcNow.Second);
        sb.Append("_");
        sb.Append(DateTime.UtcNow.Day);
        sb.Append("-");
        sb.Append(DateTime.UtcNow.Month);
        sb.Append("-");
        sb.Append(DateTime.UtcNow.Year);
        sb.Append(".png");

        NativeGallery.Permission permission = NativeGallery.SaveImageToGallery(screenshot, "Dradeto", sb.ToString(), new NativeGallery.MediaSaveCallback(ScreenshotSaved));
        // Any answer other than Granted undoes the setup: both frames are removed, the UI is
        // restored and cake interaction is enabled again.
        if(permission != NativeGallery.Permission.Granted)
        {
            //Pressing the back button or not accepting allowing to save caused the destruction to not begin
            Destroy(frameInstance);
            Destroy(shadowFrameInstance);
            SetObjectsActive(true);
            Notifications.Instance.Dispatch("Enabled cake interaction");
        }
    }

    private void GetCameraScreenshotCorners(out Vector2 bottomLeft, out Vector2 topRight)
    {
        // Corners are world positions projected to screen pixels, then clamped to the screen so
        // the read rectangle stays within it.
        bottomLeft = Camera.main.WorldToScreenPoint(bottomLeftScreenshotCorner.position);
        topRight = Camera.main.WorldToScreenPoint(topRightScreenshotCorner.position);
        
        if(bottomLeft.x < 0)
        {
            bottomLeft.x = 0;
        }
        if(bottomLeft.y < 0)
        {
            bottomLeft.y = 0;
        }
        if(topRight.x > Screen.width)
        {
            topRight.x = Screen.width;
        }
        if(topRight.y > Screen.height)
        {
            topRight.y = Screen.height;
        }
    }

    private void SetObjectsActive(bool isActive)
    {
        cameraButtonImage.enabled = isActive;
        cameraButton.interactable = isActive;

        foreach (var item in disabledObjectsForScreenshot)
        {
            item.SetActive(isActive);
        }
    }

    private void ScreenshotSaved(string error)
    {
        // A null or empty error means the save worked; only then do sound and flash run. The
        // shadow frame is removed and 'Screenshot Taken' is sent in every case.
        if (string.IsNullOrEmpty(error))
        {
            SoundManager.Instance.PlaySound("CakeScreenshot");
            cakePhotoTaken.Post();
            StartCoroutine(ShowFlashFader());
        }
        if (shadowFrameInstance != null)
        {
            Destroy(shadowFrameInstance);
        }
        Notifications.Instance.Dispatch("Screenshot Taken");
    }

    private IEnumerator ShowFlashFader()
    {
        float alpha = 1;
        // t grows by frame time over flashFadeTime, so alpha falls linearly from 1 to 0 in about
        // 0.5 s by default. The line after the loop forces exactly 0, since the loop stops before
        // t reaches 1.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / flashFadeTime)
        {
            alpha = 1 - t;
            flashFader.color = new Color(flashFader.color.r, flashFader.color.g, flashFader.color.b, alpha);
            yield return null;
        }
        flashFader.color = new Color(flashFader.color.r, flashFader.color.g, flashFader.color.b, 0);
    }
}
