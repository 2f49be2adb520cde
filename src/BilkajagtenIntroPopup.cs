using MidaVel.PopupMediator;
using UnityEngine;

/// <summary>
/// The weekly code contest's first popup (prefab "BilkajagtenIntroPopup"), opened by BilkajagtenWidget while the child
/// has tries left: its play button leads on to the code board.
/// </summary>
public class BilkajagtenIntroPopup : Popup
{
    [SerializeField] private PopupButton playButton;

    public override void Awake()
    {
        base.Awake();
        availableActions[playButton.uiAction] = o =>
        {
            OnCloseClick();
            PopupMediator.OpenPopup("BilkajagtenPopup");
        };
    }
}
