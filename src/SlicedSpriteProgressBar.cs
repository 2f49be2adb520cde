/*
 * Shows progress by setting the bar's right anchor to the progress fraction, so 0 is empty and 1
 * spans the parent.
 */
using UnityEngine;

public class SlicedSpriteProgressBar : MonoBehaviour, ILoadProgressDisplay
{
    [SerializeField] private RectTransform progressBar;

    [Range(0, 1), SerializeField] private float testProgress = .5f;

    /// <summary>
    /// Previews testProgress in the editor whenever a value changes.
    /// </summary>
    private void OnValidate()
    {
        UpdateProgress(testProgress);
    }

    // Ensures the progress bar doesn't show up before progress is reported
    private void Awake()
    {
        progressBar.anchorMax = progressBar.anchorMax.With(x: 0f);
    }

    public void UpdateProgress(float progress)
    {
        progressBar.anchorMax = progressBar.anchorMax.With(x: progress);
    }
}
