/*
 * Turns a first-finger touch-down on the text into a click on the LinkWebview at the touched
 * link's index in links.
 */
using UnityEngine;
using TMPro;

public class AgreeLinks : MonoBehaviour {

    public TextMeshProUGUI textMesh;
    public LinkWebview[] links;
    public bool inOverlay;
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTouched(Input.GetTouch(0).position);
            }
        }
    }

    void OnTouched(Vector2 position)
    {
        int hitIndex = -1;
        // Overlay canvases take the touch in screen space with no camera; others project it
        // through Camera.main.
        if (inOverlay)
        {
            hitIndex = TMP_TextUtilities.FindIntersectingLink(textMesh, position, null);
        }
        else
        {
            hitIndex = TMP_TextUtilities.FindIntersectingLink(textMesh, position, Camera.main);
        }
        if (hitIndex != -1)
        {
            links[hitIndex].OnClick();
        }
    }
}
