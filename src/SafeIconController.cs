/*
 * Sets a safe icon's look: the image, font and text colour use option 0 when locked and option 1
 * when unlocked. The gem image uses option 1 once the safe has been opened, and option 0
 * otherwise.
 */
using UnityEngine;

public class SafeIconController : MonoBehaviour
{
    [SerializeField]
    private ImageSwitcher safeSwitcher = null;
    [SerializeField]
    private ImageSwitcher gemSwitcher = null;
    [SerializeField]
    private TMPUGUIColorSwitcher colorSwitcher = null;
    [SerializeField]
    private TMPUGUIFontSwitcher fontSwitcher = null;

    public void Init(bool isLocked, bool hasOpened)
    {
        if (isLocked)
        {
            safeSwitcher.SwitchToImage(0);
            fontSwitcher.SwitchToFont(0);
            colorSwitcher.SwitchToColor(0);
        }
        else
        {
            safeSwitcher.SwitchToImage(1);
            fontSwitcher.SwitchToFont(1);
            colorSwitcher.SwitchToColor(1);
        }

        if (hasOpened)
        {
            gemSwitcher.SwitchToImage(1);
        }
        else
        {
            gemSwitcher.SwitchToImage(0);
        }
    }
}
