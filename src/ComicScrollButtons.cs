/*
 * Switches the up and down button images as the parallax scroll reaches its ends: y at or below 0
 * counts as top, y at or above 1 as bottom, and image 1 marks the reached end. The previous flags
 * are kept so each switcher is called only when its state changes; both flags start false, so a
 * first value away from the ends switches nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class ComicScrollButtons : MonoBehaviour
{
    [SerializeField]
    private ImageSwitcher upButtonSwitcher;
    [SerializeField]
    private ImageSwitcher downButtonSwitcher;
    [SerializeField]
    private ParallaxController parallaxController;

    private bool isAtTop;
    private bool isAtBottom;

    private void OnEnable()
    {
        parallaxController.OnValueChanged.AddListener(UpdateButtons);
    }

    private void OnDisable()
    {
        parallaxController.OnValueChanged.RemoveListener(UpdateButtons);
    }

    private void UpdateButtons(Vector2 scroll)
    {
        bool wasAtTop = isAtTop;
        bool wasAtBottom = isAtBottom;
        
        isAtTop = false;
        isAtBottom = false;

        if(scroll.y <= 0)
        {
            isAtTop = true;
        }
        if(scroll.y >= 1)
        {
            isAtBottom = true;
        }

        if(isAtTop != wasAtTop)
        {
            upButtonSwitcher.SwitchToImage(isAtTop ? 1 : 0);
        }
        if(isAtBottom != wasAtBottom)
        {
            downButtonSwitcher.SwitchToImage(isAtBottom ? 1 : 0);
        }
    }
}
