using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake relies on the text component being present, which this attribute ensures.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class TMPUGUIFontSwitcher : MonoBehaviour
{
    [SerializeField]
    private TMP_FontAsset[] fonts;
    private TextMeshProUGUI text;

    /// <summary>
    /// Throws if the fonts array was never assigned in the inspector.
    /// </summary>
    public int Count
    {
        get
        {
            return fonts.Length;
        }
    }

    /// <summary>
    /// Switches to a text font so long as the index is less than the amount of available fonts
    /// Used for the language localizer since it allows for some languages to require other type of fonts when supporting a specific language
    /// </summary>
    /// <param name="index">The index of the font in the array</param>
    public void SwitchToFont(int index)
    {
        // Out-of-range indexes are logged and ignored, keeping the current font instead of failing
        // the language switch.
        if (index >= fonts.Length)
        {
            Debug.LogError("Cannot access index " + index + " as there are only " + Count + " fonts");
            return;
        }
        if (index < 0)
        {
            Debug.LogError("Index cannot be less than 0");
            return;
        }
        text.font = fonts[index];
    }
    // Use this for initialization
    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
}
