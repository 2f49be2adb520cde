using MidaVel.UIActions;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose click sends its UI action to the popup or view that owns it. The action id is
/// the one set on the button ("defined_by_code" where code assigns the handler, "CLOSE_POPUP" to
/// close), the button object's name when none is set, or customUIAction when overrideUIAction is on.
/// </summary>
public class PopupButton : Button
{
	[SerializeField]
	private string action;

	public bool overrideUIAction;
	public string customUIAction;

	public string uiAction
	{
		get
		{
			if (overrideUIAction)
			{
				return customUIAction;
			}
			return string.IsNullOrEmpty(action) ? gameObject.name : action;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		onClick.AddListener(() => Notifications.Instance.Dispatch(MidaVel.PopupMediator.NotificationIds.UIActions.ExecuteUIAction, new UIAction { name = uiAction }));
	}
}
