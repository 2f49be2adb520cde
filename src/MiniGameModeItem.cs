/*
 * Base for UI items that set themselves up for one game mode and report a selection through a
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MiniGameModeItem : MonoBehaviour
{
	public abstract void Setup(int mode, Dictionary<string, Action<object>> availableActions, Action<int> gameModeSelectedAction, int lastSelectedMode = 0);
}
