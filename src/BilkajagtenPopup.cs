using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;

/// <summary>
/// The weekly code board: characters dropped on its receivers fill the code slot by slot, and the
/// submit button sends the code to BilkajagtenCodeController once every slot is filled.
/// </summary>
public class BilkajagtenPopup : Popup
{
    [SerializeField] private PopupButton submitButton;
    [SerializeField] private int codeLength = 3;

    private string[] code;
    private Sprite[] sprites;

    public override void Show(object viewObject)
    {
        base.Show(viewObject);
        code = new string[codeLength];
        sprites = new Sprite[codeLength];
        availableActions[submitButton.uiAction] = o => Submit();
    }

    /// <summary>
    /// The character that held the slot before is told, by its sprite, to turn its ring off.
    /// </summary>
    public void SetCharacter(int index, string characterCode, Sprite characterSprite, BilkajagtenCharacter character)
    {
        if (sprites[index] != null && sprites[index] != characterSprite)
        {
            Notifications.Instance.Dispatch("Set bilkajagten character", sprites[index]);
        }
        code[index] = characterCode;
        sprites[index] = characterSprite;
        character.IsActivated = true;
    }

    private void Submit()
    {
        if (System.Array.Exists(code, string.IsNullOrEmpty))
        {
            return;
        }
        Notifications.Instance.Dispatch("Submitted bilkajagten code", code.Clone());
    }
}
