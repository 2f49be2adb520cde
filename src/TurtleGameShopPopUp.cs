/*
 * Shop popup variant that keeps all of IngameShopPopup's behavior unchanged.
 */
using RalneLia.Popups;
using MidaVel.PopupMediator;

public class TurtleGameShopPopup : IngameShopPopup
{

}
