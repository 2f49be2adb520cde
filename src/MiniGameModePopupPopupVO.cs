/*
 * Value object pairing a minigame identity with an Action named ShowCompleteAction.
 */
using System;
using UnityEngine;

public struct MiniGameModePopupPopupVO
{
    public MiniGameIdentity identity;
    public Action ShowCompleteAction;
}
