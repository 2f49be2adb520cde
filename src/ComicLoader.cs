/*
 * Holds a loading bar and a description label, and sets the label's text from the string passed to
 * SetDescription.
 */
using MidaVel.Utility.Google.Sheets;
using TMPro;
using UnityEngine;

public class ComicLoader : MonoBehaviour
{
    [SerializeField]
    private LoadingBar loadingBar;
    [SerializeField]
    private TextMeshProUGUI descriptionLabel;

    public void SetDescription(string text)
    {
        descriptionLabel.text = text;
    }

    public void SetProgress(float progress)
    {
    }
}
