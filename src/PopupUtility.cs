using System.Linq;
using MidaVel;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class PopupUtility
{
	/// <summary>
	/// Dispatches straight away, with no check for whether the popup is already open.
	/// </summary>
	public static void OpenPopup(string name, object viewObject = null)
	{
		var popupToOpen = new MidaVel.PopupMediator.OpenPopupParameters { PopupName = name, ViewObject = viewObject };
		Notifications.Instance.Dispatch("OpenPopup", popupToOpen);
	}

	/// <summary>
	/// Hands the popup to the mediator's queue instead of opening it now.
	/// </summary>
	public static void QueuePopup(string name, object viewObject = null)
	{
		var popupToOpen = new MidaVel.PopupMediator.OpenPopupParameters { PopupName = name, ViewObject = viewObject };
		MidaVel.PopupMediator.PopupMediator.QueuePopup(popupToOpen);
	}

	/// <summary>
	/// Opens a popup after the current popup is closed, unless the popup we wish to open already is open
	/// </summary>
	/// <param name="name">Name of the popup to open</param>
	/// <param name="viewObject">popup viewObject as normal</param>
	public static void OpenPopupAfterCurrent(string name, object viewObject = null)
	{
		// check if popup to enqueue is already open -> return
		var popupToEnqueue =
			MidaVel.PopupMediator.PopupMediator.Instance.ActivePopups.FirstOrDefault(pu => pu.name == name);

		// Only popups already open are matched by name. Two calls made before either opens both
		// wait, and both open.
		if (popupToEnqueue != null)
			return;

		// wait for all popups to close, then open desired popup
		CoroutineRunner.ExecuteWhen(() => { OpenPopup(name, viewObject); },
			() => !MidaVel.PopupMediator.PopupMediator.Instance.ActivePopups.Any());
	}

	public static void OpenPopupDelayed(string name, float delay, object viewObject = null)
	{
		// Opens after the delay even if other popups are open by then.
		CoroutineRunner.ExecuteAfter(() => OpenPopup(name, viewObject), delay);
	}

	public static void OpenPopupOnNotification(string notificationId, string name, object viewObject = null)
	{
		// Opens only on the first dispatch of notificationId.
		Notifications.RegisterOneShot(notificationId, p => { OpenPopup(name, viewObject); });
	}

    public static void ClosePopup(object payload = null)
    {
        Notifications.Instance.Dispatch("ClosePopup", payload);
    }

	public static void ClosePopup(System.Action onDidClose, string expectedPopupName, object payload = null)
	{
		// Only the top-most popup is checked. Last() throws when no popup is active.
		var lastPopup = MidaVel.PopupMediator.PopupMediator.Instance.ActivePopups.Last();
		if (lastPopup.name != expectedPopupName)
		{
			Debug.LogError("trying to close popup with callback, but open popup did not match. Current open is: " + lastPopup.name);
			return;
		}

		// The listener is registered before the close is dispatched so the ClosedPopup
		// notification can't be missed. onDidClose runs even when the closed name differs.
		Notifications.RegisterOneShot("ClosedPopup", p =>
		{
			if (((MidaVel.PopupMediator.ClosePopupParameters)p).PopupName != expectedPopupName)
			{
				Debug.LogError("something was not right here. Close popup with callback failed");
			}
			onDidClose();
		});

		ClosePopup(payload);
	}
}
