/*
 * Stretches its RectTransform's anchors over the screen's safe area in normalized screen
 * coordinates, at start and whenever its rect changes size.
 */
using UnityEngine;

public class SafeAreaApplier : MonoBehaviour
{
    private RectTransform panel;
    bool onCooldown = false;

    void Start()
    {
        Apply();
    }

    [ContextMenu("Apply Safe Area")]
    public void Apply()
    {
        if (panel == null)
        {
            panel = GetComponent<RectTransform>();
        }

        Vector2 anchorMin = Screen.safeArea.position;
        Vector2 anchorMax = Screen.safeArea.position + Screen.safeArea.size;
        // Example: a safe area from y 100 to 2336 on a 2436-pixel-high screen gives vertical
        // anchors of about 0.041 and 0.959.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;
    }

    private void OnRectTransformDimensionsChange()
    {
        Apply();
    }
}
