/*
 * Popup shown when buns run short: once it is shown, its confirmation button closes it and a sound
 * event plays.
 */
using MidaVel.PopupMediator;
using UnityEngine;

public class InsufficientBunsPopup : Popup
{
	[SerializeField]
	private SoundEvent insufficientBunsEvent;

	[SerializeField]
	PopupButton confirmationButton;
     
	protected override void OnShowComplete()
	{
		base.OnShowComplete();
		availableActions [confirmationButton.uiAction] = (o) => {
			OnCloseClick();
		};
		insufficientBunsEvent.Post();
	}
}
