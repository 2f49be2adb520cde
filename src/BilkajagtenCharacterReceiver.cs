/*
 * Drop slot for a dragged character: it forwards the character, with its own slot index, to
 * BilkajagtenPopup and shows its ring, which is hidden again each time it is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BilkajagtenCharacterReceiver : MonoBehaviour
{
    [SerializeField] int index;
    [SerializeField] GameObject activeRing;
    [SerializeField] BilkajagtenPopup bilkajagtenPopup;

    private void OnEnable()
    {
        activeRing.SetActive(false);
    }

    public void SetCharacter(string characterCode, Sprite characterSprite, BilkajagtenCharacter character)
    {
        bilkajagtenPopup.SetCharacter(index, characterCode, characterSprite, character);
        activeRing.SetActive(true);
    }
}
