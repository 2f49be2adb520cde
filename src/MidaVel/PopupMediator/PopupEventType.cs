/*
 * Stages in a popup's life: opening, closing, and after closing.
 */
using UnityEngine;

namespace MidaVel.PopupMediator
{
	public enum PopupEventType

	{
		OnOpenPopup,
		OnClosePopup,
		OnClosedPopup
}
}
