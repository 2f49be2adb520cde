/*
 * Scales its object uniformly from heightOnScreen pixels, using the main camera's orthographic
 * size.
 */
using UnityEngine;

public class SpriteToScreenFitter : MonoBehaviour
{
    [SerializeField]
    private float heightOnScreen;

    private void OnEnable()
    {
        SetScale();
    }

    private void OnValidate()
    {
        SetScale();
    }

    private void SetScale()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;

        float heightInPixels = heightOnScreen;
        // Example: 200 pixels on a 1000-pixel view with orthographicSize 5 is 0.2 of 10 world
        // units, giving scale 2.
        float heightRatio = heightInPixels / cam.pixelRect.height;
        float heightInWorldSpace = 2f * cam.orthographicSize * heightRatio;

        float newScale = heightInWorldSpace;

        transform.localScale = new Vector3(newScale, newScale, newScale);
    }
}
