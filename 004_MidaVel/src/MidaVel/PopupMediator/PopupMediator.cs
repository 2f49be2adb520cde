using UnityEngine;


namespace MidaVel.PopupMediator
{
	/// <summary>
	/// Receives the event stage together with the popup it applies to.
	/// </summary>
	public delegate void PopupEventDelegate(PopupEventType popupEventType, Popup popup);
}
