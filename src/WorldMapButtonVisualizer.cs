/*
 * Drives an Animator float from where the button sits across the viewport horizontally, shaped by
 * a curve. Start takes a horizontal offset from the parent parallax layer and caches the main
 * camera; Update projects the offset position and feeds the curve value to the animator each
 * frame.
 */
using UnityEngine;

public class WorldMapButtonVisualizer : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ParallaxLayer parentLayer;
    [SerializeField] private Animator animator;

    private Camera mainCam;
    /// <summary>
    /// Hashing once lets SetFloat skip a string lookup every frame.
    /// </summary>
    private readonly int ACTIVATION_HASH = Animator.StringToHash("Activation");

    [Header("Settings")]
    [SerializeField] private AnimationCurve activationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(.2f, 1), new Keyframe(.8f, 1), new Keyframe(1, 0));
    public Vector2 offset = Vector2.zero;

    private void Start()
    {
        offset = parentLayer.GetExceedingPosition(transform.position);
        mainCam = Camera.main;
    }

    private void Update()
    {
        // Subtracting offset.x before projecting makes viewport x read 0 at the left edge and 1 at
        // the right for the shifted position.
        Vector2 screenPos = mainCam.WorldToViewportPoint(transform.position.With(x: transform.position.x - offset.x));
        
        float value = activationCurve.Evaluate(screenPos.x);
        animator.SetFloat(ACTIVATION_HASH, value);
    }
}
