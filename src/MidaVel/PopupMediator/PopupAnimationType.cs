/*
 * Popup slide directions; each value's name also names a default animation clip.
 */
using UnityEngine;

namespace MidaVel.PopupMediator
{
	public enum PopupAnimationType

	{
		InFromTop,
		InFromBottom,
		OutToTop,
		OutToBottom
}
}
