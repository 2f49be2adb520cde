/*
 * Shared bottom bar for a signup step. SetButtonState hides every control and then shows the set
 * for the requested state. SetButtonEventIds gives each button an action id unique to its step.
 * OnRedError shows an error banner that the next SetButtonState call hides again.
 */
using MidaVel.Plugin;
using TMPro;
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.EventSystems;

public class UI_SignupCommonButtons : MonoBehaviour
{
    [SerializeField] public PopupButton nextButton;
    [SerializeField] public PopupButton nextDisabledButton;
    [SerializeField] public PopupButton loginButton;
    [SerializeField] public PopupButton createButton;
    [SerializeField] public PopupButton tryAgainButton;
    [SerializeField] public PopupButton playOfflineButton;

    [SerializeField] GameObject loadingObject;
    [SerializeField] GameObject superRedErrorCode;
    [SerializeField] TextMeshProUGUI redErrorText;

    /// <summary>
    /// Reset has no branch in SetButtonState, so it only hides everything.
    /// </summary>
    public enum ButtonStates
    {
        Input,
        Loading,
        Login,
        TryAgain,
        PlayOffline,
        Create,
        Reset
    }

    /// <summary>
    /// Prefix joined with the step id and button name to form the custom action id.
    /// </summary>
    string uiActionId="SignupId_";

    public void SetButtonState(ButtonStates state, bool isFormValid = false)
    {
        DisableAll();

        if(state == ButtonStates.Input)
        {
            // Form validity matters only in the Input state: a valid form shows the active next
            // button, otherwise the disabled one.
            if (isFormValid)
            {
                nextButton.gameObject.SetActive(true);
            }
            else
            {
                nextDisabledButton.gameObject.SetActive(true);
            }
        }
        else if(state == ButtonStates.Loading)
        {
            loadingObject.SetActive(true);
        }
        else if(state == ButtonStates.Login)
        {
            // Login and Create pair their own button with the disabled next button.
            loginButton.gameObject.SetActive(true);
            nextDisabledButton.gameObject.SetActive(true);
        }
        else if(state == ButtonStates.TryAgain)
        {
            tryAgainButton.gameObject.SetActive(true);
        }
        else if(state == ButtonStates.PlayOffline)
        {
            playOfflineButton.gameObject.SetActive(true);
        }
        else if(state == ButtonStates.Create)
        {
            createButton.gameObject.SetActive(true);
            nextDisabledButton.gameObject.SetActive(true);
        }
    }

    public void OnRedError(string error)
    {
        Debug.Log("<--- " + error);
        // The text and banner stay visible until the next SetButtonState call runs DisableAll.
        redErrorText.text = error;
        superRedErrorCode.SetActive(true);
    }

    private void DisableAll()
    {
        // Every field is null-checked, so a step prefab that leaves some controls unassigned still
        // clears the ones it has.
        if(loadingObject)
        {
            loadingObject.gameObject.SetActive(false);
        }
        if(nextButton)
        {
            nextButton.gameObject.SetActive(false);
        }
        if(nextDisabledButton)
        {
            nextDisabledButton.gameObject.SetActive(false);
        }
        if(loginButton)
        {
            loginButton.gameObject.SetActive(false);
        }
        if(tryAgainButton)
        {
           tryAgainButton.gameObject.SetActive(false);
        }
        if(playOfflineButton)
        {
            playOfflineButton.gameObject.SetActive(false);
        }
        if(createButton)
        {
            createButton.gameObject.SetActive(false);
        }
        if(superRedErrorCode)
        {
            superRedErrorCode.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Every step has these buttons and registers them in the popup's one action table, so each
    /// button's action id carries the step's id, e.g. "SignupId_ResetPassword_nextButton".
    /// </summary>
    public void SetButtonEventIds(string callerId)
    {
        foreach (var button in new[] { nextButton, nextDisabledButton, loginButton, createButton, tryAgainButton, playOfflineButton })
        {
            // Unassigned buttons are skipped; button.name is the GameObject's name, so the id
            // follows the prefab's naming.
            if (button)
            {
                button.overrideUIAction = true;
                button.customUIAction = uiActionId + callerId + "_" + button.name;
            }
        }
    }
}
