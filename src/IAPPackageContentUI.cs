/*
 * Holds the parts of one shop row (texts, image, buy button and graphic, checkmark), which
 * IAPItems fills in and toggles after a purchase.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IAPPackageContentUI : MonoBehaviour
{
    public TextMeshProUGUI packageNameTxt;
    public TextMeshProUGUI packageDescriptionTxt;
    public Image packageSpriteRenderer;
    public TextMeshProUGUI packagePriceTxt;
    public PopupButton buyButton;
    public GameObject buyButtonGraphic;
    public GameObject checkMark;

    [HideInInspector]
    public GameObject packageMainTitle;

}
