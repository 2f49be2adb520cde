using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake fetches the text component, so the attribute guarantees it exists.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class TMPUGUIColorSwitcher : MonoBehaviour
{
    [SerializeField]
    private Color[] colors;

    private TextMeshProUGUI text;

    /// <summary>
    /// Throws if the colors array was never assigned in the inspector.
    /// </summary>
    public int Count
    {
        get
        {
            return colors.Length;
        }
    }

    /// <summary>
    /// Switches to a text color so long as the index is less than the amount of available colors
    /// Used for the language localizer since it allows for some languages to require other text colors when supporting a specific language
    /// </summary>
    /// <param name="index">The index of the color in the array</param>
    public void SwitchToColor(int index)
    {
        // Out-of-range indexes are logged and ignored, leaving the current colour, so a language
        // with fewer colours set up keeps working.
        if (index >= colors.Length)
        {
            Debug.LogError("Cannot access index " + index + " as there are only " + Count + " colors");
            return;
        }
        if (index < 0)
        {
            Debug.LogError("Index cannot be less than 0");
            return;
        }
        text.color = colors[index];
    }
    // Use this for initialization
    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
}
