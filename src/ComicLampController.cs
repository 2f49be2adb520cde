/*
 * Each click flips the lamp state and fires its animator trigger.
 */
using UnityEngine;

public class ComicLampController : MonoBehaviour
{
    [SerializeField] private Animator lightAnim;
    /// <summary>
    /// Starts on, so the first click sends TurnOff.
    /// </summary>
    private bool isOn = true;

    public void OnClicked()
    {
        isOn = !isOn;
        lightAnim.SetTrigger(isOn ? "TurnOn" : "TurnOff");
    }
}
