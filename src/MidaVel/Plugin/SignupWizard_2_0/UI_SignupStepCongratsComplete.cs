/*
 * Final wizard screen: its play button closes the signup flow, and it shows no errors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MidaVel.Plugin.SignupWizard_2_0
{
	public class UI_SignupStepCongratsComplete : UI_SignupStep
	{
		[SerializeField] PopupButton playGameButton;

		public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
		{
			// Registers under the button's uiAction key, replacing any handler already set for
			// that key.
			buttonActions[playGameButton.uiAction] = OnPlayGameButtonClicked;
		}

		void OnPlayGameButtonClicked(object obj)
		{
			controller.CloseFlow(false);
		}

		public override void ShowError(ErrorCode errorCode, string errorMessage)
		{
		}
	}
}
