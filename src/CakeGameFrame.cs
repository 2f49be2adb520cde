/*
 * Shows a frame whose close button stays hidden until a "Screenshot Taken" notification arrives;
 * clicking close broadcasts two notifications and destroys the frame.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class CakeGameFrame : MonoBehaviour
{
	[SerializeField] private GameObject closeButton;

	private void OnEnable()
	{
		Notifications.Instance.Register("Screenshot Taken", new NotificationCallback(OnScreenshotTaken));
	}

	private void OnDisable()
	{
		Notifications.Instance.Unregister("Screenshot Taken", new NotificationCallback(OnScreenshotTaken));
	}

	private void Start()
	{
		closeButton.SetActive(false);
	}

   	public void OnCloseClicked()
	{
        Notifications.Instance.Dispatch("Closing Screenshot");
        Notifications.Instance.Dispatch("Enabled cake interaction");
        // Destroying the object makes Unity call OnDisable, which unregisters the screenshot
        // listener.
        Destroy(gameObject);	
	}

    private void OnScreenshotTaken(object payload)
    {
        closeButton.SetActive(true);
    }
}
