using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one sprite from a fixed array on the Image next to it.
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageSwitcher : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    private Image switchableImage;

    private void Awake()
    {
        switchableImage = GetComponent<Image>();
    }

    public int Count
    {
        get
        {
            return sprites.Length;
        }
    }

    /// <summary>
    /// Switches image as long as the index is not out of bounds
    /// </summary>
    /// <param name="index">Index of Sprites array.</param>
    public void SwitchToImage(int index)
    {
        // Out-of-range indexes are logged and ignored, leaving the current sprite in place.
        if (index >= sprites.Length)
        {
            Debug.LogError("Cannot access index " + index + " as there are only " + Count + " sprites");
            return;
        }
        if (index < 0)
        {
            Debug.LogError("Cannot access a negative index");
            return;
        }
        switchableImage.sprite = sprites[index];
    }
}
