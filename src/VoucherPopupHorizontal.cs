/*
 * Adds no members, so it behaves exactly as VoucherPopup under its own type name.
 */
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;

public class VoucherPopupHorizontal : VoucherPopup
{

}
