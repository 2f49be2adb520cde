/*
 * Wires the sibling Button, if present, so every click dispatches a "ClosePopup" notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosePopupButton : MonoBehaviour
{
	private void Start()
	{
		Button button = GetComponent<Button>();

		if (button)
		{
			button.onClick.AddListener(OnClick);
		}
	}

	private void OnClick()
	{
        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("ClosePopup");
	}
}
