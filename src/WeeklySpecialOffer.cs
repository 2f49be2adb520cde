/*
 * Popup subclass that adds nothing to its Popup base.
 */
using MidaVel.PopupMediator;
using MidaVel.Plugin;

public class WeeklySpecialOffer : Popup
{
    
}
