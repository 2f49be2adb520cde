using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;

/// <summary>
/// Shown after a wrong weekly code (prefab "BilkajagtenWrongAnswerPopup"): the tries the child has left.
/// </summary>
public class BilkajagtenWrongAnswerPopup : Popup<BilkajagtenWrongAnswerVO>
{
    [SerializeField] private TextMeshProUGUI triesLeftText;

    public override void Show(BilkajagtenWrongAnswerVO viewObject)
    {
        base.Show(viewObject);
        triesLeftText.text = viewObject.triesLeft.ToString();
    }
}
