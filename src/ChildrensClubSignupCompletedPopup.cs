/*
 * Popup that closes itself after a delay and opens the barcode once it has fully hidden.
 */
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class ChildrensClubSignupCompletedPopup : Popup
{
    [SerializeField] private float autoCloseDelay = 3.0f;

    protected override void OnShowComplete()
    {
        base.OnShowComplete();

        // The timer starts only after the show finishes, so the delay excludes the show animation.
        this.ExecuteAfter(OnCloseClick, autoCloseDelay);
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();
    
        ChildrensClubArea.OpenBarcode();
    }
}
