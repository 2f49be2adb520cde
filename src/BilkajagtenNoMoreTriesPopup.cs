using MidaVel.PopupMediator;

/// <summary>
/// Shown when the week's tries are used up (prefab "BilkajagtenNoMoreTriesPopup"); opened with a
/// BilkajagtenNoMoreTriesVO, whose callback runs once it has closed, or with none.
/// </summary>
public class BilkajagtenNoMoreTriesPopup : Popup<BilkajagtenNoMoreTriesVO>
{
    protected override void OnHideComplete()
    {
        base.OnHideComplete();
        if (ViewObject.onCloseCallback != null)
        {
            ViewObject.onCloseCallback();
        }
    }
}
