/*
 * Popup whose sign-up action opens the children's club sign-up.
 */
using MidaVel.PopupMediator;

public class ChildrensClubPreSignupPopup : Popup
{
    public void SignupClicked()
    {
        ChildrensClubArea.OpenMelririxChildrensClubSignup();
    }
}
