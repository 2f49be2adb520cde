/*
 * When KeyHidden is called, loads the minigame whose identity is SafeGameIdentity.
 */
using RalneLia.MiniGameBase;
using MidaVel.PopupMediator;

public class NewKeyPopup : Popup
{
    public void KeyHidden()
    {
        MiniGameController.LoadMinigame(MiniGameController.GetGameIdentity<SafeGameIdentity>());
    }
    
}
