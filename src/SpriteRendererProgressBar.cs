/*
 * Shows load progress by setting the sprite's width to progress times maxProgressX; for example,
 * 0.25 with a maximum of 4 gives a width of 1.
 */
using RalneLia.ApplicationFlow.States;
using UnityEngine;
using UnityEngine.UI;

public class SpriteRendererProgressBar : MonoBehaviour, ILoadProgressDisplay
{
    [Header("Settings")]
    [SerializeField] private float maxProgressX;
    
    [Header("References")]
    [SerializeField] private SpriteRenderer progressBar;
    
    [Header("Debugging")]
    [SerializeField, Range(0,1)] private float testProgress = 0.5f;

    private void Awake()
    {
        // Collapses the bar to zero width so it starts empty until the first UpdateProgress call.
        progressBar.size = progressBar.size.With(x: 0f);
    }

    /// <summary>
    /// Runs in the editor when inspector values change, previewing testProgress.
    /// </summary>
    private void OnValidate()
    {
        UpdateProgress(testProgress);
    }

    public void UpdateProgress(float progress)
    {
        progressBar.size = progressBar.size.With(x: progress * maxProgressX);
    }
}
