/*
 * Raises the CanvasScaler's reference height by the share of screen height outside the safe area,
 * so the UI scales down to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignupSafeAreaFitter : MonoBehaviour
{
    [SerializeField] private CanvasScaler canvasScaler;
    [SerializeField] private Vector2 referenceResolution = new Vector2(375, 667);

    bool onCooldown = false;

    void Start()
    {
        Apply();
    }

    void Apply(object payload = null)
    {
        if (canvasScaler == null)
        {
            canvasScaler = transform.root.GetComponent<CanvasScaler>();
        }

        float curRatio = Screen.safeArea.height / Screen.height;
        // Example: a safe area of 90% of the height gives ratio 0.9, and 667 × 1.1 ≈ 733.7.
        canvasScaler.referenceResolution = referenceResolution.With(y: referenceResolution.y * (2 - curRatio));
    }

    private void OnRectTransformDimensionsChange()
    {
        Apply();
    }
}
