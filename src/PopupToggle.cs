using MidaVel.UIActions;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle that sends its UI action, with isOn as the payload, each time it changes. The action
/// id is the one set on the toggle, or the toggle object's name when none is set.
/// </summary>
public class PopupToggle : Toggle
{
	[SerializeField]
	private string action;

	public string uiAction
	{
		get { return string.IsNullOrEmpty(action) ? gameObject.name : action; }
	}

	protected override void Awake()
	{
		base.Awake();
		onValueChanged.AddListener(isOn => Notifications.Instance.Dispatch(MidaVel.PopupMediator.NotificationIds.UIActions.ExecuteUIAction, new UIAction { name = uiAction, payload = isOn }));
	}
}
