/*
 * Shows or hides the referenced bar object and sets a separate image's fill amount, which Unity
 * clamps to the 0 to 1 range.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    Image fillImage;
    [SerializeField]
    GameObject loadingBar;

    public void SetActive(bool isActive)
    {
        loadingBar.SetActive(isActive);
    }

    public void SetProgress(float progress)
    {
        fillImage.fillAmount = progress;
    }
}
