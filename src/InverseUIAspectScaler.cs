using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component allows the target Rect Transform to change its measurements according to the
/// Aspect ratio of the Device.
/// </summary>
[ExecuteInEditMode]
public class InverseUIAspectScaler : MonoBehaviour
{
    #region Editor Fields

    [Header("Execution Context")]
    [SerializeField]
    private bool ExecuteOnStart = false;
    [SerializeField]
    private bool ExecuteOnUpdate = false;
    [SerializeField]
    private bool ExecuteInEditMode = false;

    [Header("Targets")]
    [SerializeField]
    private bool adjustHeight = false;
    [SerializeField]
    private bool adjustWidth = false;

    [Header("Target Rect")]
    [SerializeField]
    private RectTransform target;
    [SerializeField]
    private bool usdLayoutGroup = false;
    [SerializeField]
    private GridLayoutGroup layoutGroup;
    [SerializeField]
    private bool changeGridSpacing = false;

    // -- In minimum size it should be able to accommodate
    // -- n number of elements inside a row
    [Header("Grid Spacing")]
    [SerializeField]
    private int numberOfChildPerRow;
    

    /// <summary>
    /// Index 0 holds the value at the smallest screen and index 1 at the biggest. Sizing only
    /// happens when [1] &gt; [0] and [0] &gt;= 0.
    /// </summary>
    [Header("Size Span")]
    // The height/width it should have when device has the smallest possible screen
    [SerializeField]
    private float[] targetUIWidth = new float[2];
    // The height/width it should have when device has the biggest possible screen
    [SerializeField]
    private float[] targetUIHeight = new float[2];

    /// <summary>
    /// Index 0 must be greater than index 1, because the code divides by [0] - [1]. Equal values
    /// divide by zero.
    /// </summary>
    [Header("Screen Aspect Ratios")]
    // The aspect ratios of all our test devices with smallest and biggest screen
    [SerializeField]
    private float[] screenAspectRatios = new float[2];

    private RectTransform rectTransform;
    #endregion

    #region MonoBehaviour Methods
    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        if (ExecuteOnStart)
        {
            Set();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.isPlaying)
        {
            if (ExecuteOnUpdate)
            {
                Set();
            }
        }
        else
        {
            if (ExecuteInEditMode)
            {
                Set();
            }
        }
    }
    #endregion

    #region Private and protected _methods
    /// <summary>
    /// Maps the screen aspect onto 0..1 between the two set ratios, then lerps size. Example:
    /// ratios 2.0 and 1.5 on a 1.75 screen give factor 0.5, so widths 100..200 give 150.
    /// </summary>
    protected void Set()
    {
        // Check the screen aspect ratio
        float screenRatio = (float)Screen.width /
                            (float)Screen.height;

        // Find out how much change it has
        float factor = screenAspectRatios[0] - screenAspectRatios[1];
        // Clip the device ratio against the possible one.
        float clipedScreenAspectRatio = Mathf.Clamp(screenRatio -
                                        screenAspectRatios[1], 0,
                                        factor);

        // Segregate the clip factor
        float lerpFactor = clipedScreenAspectRatio /
                        (screenAspectRatios[0] - screenAspectRatios[1]);

        // Now calib width and height

        // Initial width and height
        float width = 0;
        float height = 0;

        // The layout group's cell size is used in place of the target's sizeDelta when that option
        // is on.
        if (usdLayoutGroup)
        {
            width = layoutGroup.cellSize.x;
            height = layoutGroup.cellSize.y;
        }
        else
        {
            width = target.sizeDelta.x;
            height = target.sizeDelta.y;
        }

        // If we need to adjust the width
        if (adjustWidth && targetUIWidth[1] > targetUIWidth[0]
                       && targetUIWidth[0] >= 0)
        {
            // How much span it has
            float difference = targetUIWidth[1] - targetUIWidth[0];

            // First get the value in the span
            float leepedSpanValue = (difference * lerpFactor) +
                                targetUIWidth[0];

            // Then clip it to the min and max value present
            width = Mathf.Clamp(leepedSpanValue,
                                targetUIWidth[0],
                                targetUIWidth[1]);
        }

        // If we need to adjust the height
        if (adjustHeight && targetUIHeight[1] > targetUIHeight[0]
                       && targetUIHeight[0] >= 0)
        {
            // How much span it has
            float difference = targetUIHeight[1] - targetUIHeight[0];

            // First get the value in the span
            float leepedSpanValue = (difference * lerpFactor) +
                                targetUIHeight[0];

            // Then clip it to the min and max value present
            height = Mathf.Clamp(leepedSpanValue,
                                targetUIHeight[0],
                                targetUIHeight[1]);
        }


        if (usdLayoutGroup)
        {
            // Set the width and height in the rect transform
            layoutGroup.cellSize = new Vector2(width,
                                      height);
            
            // Spreads the leftover row width over the gaps. Example: width 1000, 4 cells of 200
            // gives (1000 - 800) / 3 = 66.7. One per row divides by zero.
            if(changeGridSpacing && numberOfChildPerRow > 0)
            {
                // In edit mode Start may not have run yet, so the rect transform is fetched again.
                if (ExecuteInEditMode)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                
                // -- if rect transform is not yet initialize we can do nothing
                if (rectTransform.sizeDelta.x == 0f)
                {
                    return;
                }
                
                var spacing = rectTransform.sizeDelta.x - (numberOfChildPerRow * width);
                spacing /= (numberOfChildPerRow - 1);
                layoutGroup.spacing = new Vector2(spacing, layoutGroup.spacing.y);                
            }
        }
        else 
        {
            // Set the width and height in the rect transform
            target.sizeDelta = new Vector2(width,
                                      height);
        }
        
    }
    #endregion

}
