using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mode of the mode popup as one button (named "mode 0", "mode 1"…); tapping it chooses that
/// mode, and the mode chosen last time shows as selected.
/// </summary>
[RequireComponent(typeof(PopupButton))]
public class MiniGameModeButton : MiniGameModeItem
{
	[SerializeField]
	private PopupButton button;

	[SerializeField]
	private GameObject selectedMarker;

	public override void Setup(int mode, Dictionary<string, Action<object>> availableActions, Action<int> gameModeSelectedAction, int lastSelectedMode = 0)
	{
		name = "mode " + mode;
		button.overrideUIAction = true;
		button.customUIAction = "gameMode_" + mode;
		availableActions[button.uiAction] = (_) => gameModeSelectedAction(mode);
		selectedMarker.SetActive(mode == lastSelectedMode);
	}
}
