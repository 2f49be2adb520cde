/*
 * Popup subtype with no members, so all its behaviour comes from Popup.
 */
using UnityEngine;
using MidaVel.PopupMediator;

public class IAPPurchasePopup : Popup
{
}
