/*
 * Shows a consent step for either the Midavel or the partner brand and keeps a Consent record in
 * step with two toggles. Awake attaches validators and change listeners to the toggles. Each
 * change writes the toggle into the record as 1 or 0 and re-runs OnFormChanged, so Awake has to
 * run before the toggles change. OnShow loads the brand's record from the controller, turns both
 * toggles off and syncs the flags. Form validity is read from the record, not the toggles, and it
 * drives both the shared next button and which bulk-select button is visible. SendForm submits the
 * record and handles only failure here.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    /// <summary>
    /// Wizard step that collects terms and marketing consent for either the Midavel or the partner
    /// brand, chosen by isMidavelConsent. Both toggles must be on before the form counts as valid.
    /// </summary>
    public class UI_SignupStepConsent : UI_SignupStep
    {
        [SerializeField] private TextMeshProUGUI brandName;
        [SerializeField] private bool isMidavelConsent;
        [SerializeField] private UI_AnimateableInputField termsToggle;
        [SerializeField] private UI_AnimateableInputField marketingToggle;
        [SerializeField] private UI_SignupCommonButtons buttons;
        [SerializeField] private PopupButton acceptAllButton;
        [SerializeField] private PopupButton deselectAllButton;
        [SerializeField] private PopupButton termsLinkButton;
        [SerializeField] private PopupButton privacyLinkButton;
        [SerializeField] private PopupButton        marketingLinkButton;

        /// <summary>
        /// Replaced on every OnShow by SetupBrand. The toggle listeners write into whichever record
        /// this holds when they fire.
        /// </summary>
        private Consent permission;
        
        private void Awake()
        {
            // These validators only feed the IsValid checks used for the invalid animation.
            // Whether the form can be sent depends on permission instead.
            termsToggle.Setvalidator(() => termsToggle.toggle.isOn);
            marketingToggle.Setvalidator(() => marketingToggle.toggle.isOn);
            
            termsToggle.toggle.onValueChanged.AddListener(_ =>
            {
                permission.terms_conditions = termsToggle.toggle.isOn ? 1 : 0;
                // The accept-all and deselect-all buttons set isOn, which fires this listener too,
                // so bulk changes also reach the record and the buttons.
                OnFormChanged();
            });
            
            marketingToggle.toggle.onValueChanged.AddListener(_ =>
            {
                permission.consent_form = marketingToggle.toggle.isOn ? 1 : 0;
                OnFormChanged();
            });
        }

        public override void OnShow(object payload)
        {
            // The brand record is loaded first, so the listeners fired by the reset below write
            // into the new record and not the previous one.
            SetupBrand();
            // Every visit starts with both toggles off, whatever was chosen on an earlier visit.
            OnDeselectAllButtonClicked(null);
            // Unity's Toggle only fires onValueChanged when isOn actually changes. If both toggles
            // were already off, no listener runs, so these two lines copy the state into the
            // freshly loaded record anyway.
            permission.terms_conditions = termsToggle.toggle.isOn ? 1 : 0;
            permission.consent_form = marketingToggle.toggle.isOn ? 1 : 0;
            // Refreshes the buttons even when the reset fired no listener.
            OnFormChanged();
        }

        private void SetupBrand()
        {
            if (isMidavelConsent)
            {
                permission = controller.GetMidavelConsent();
            }
            else
            {
                permission = controller.GetPartnerConsent();
            }
        }

        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            // Tags the shared buttons with the name of this step's flow state.
            buttons.SetButtonEventIds(FlowState.ToString());

            // Indexer assignment replaces any handler already stored under the same uiAction key,
            // so a later SetupButtons call with the same keys overrides these.
            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledButtonClicked;
            // Next and try-again both resend the current record.
            buttonActions[buttons.nextButton.uiAction] = SendForm;
            buttonActions[buttons.tryAgainButton.uiAction] = SendForm;
            buttonActions[acceptAllButton.uiAction] = OnAcceptAllButtonClicked;
            buttonActions[deselectAllButton.uiAction] = OnDeselectAllButtonClicked;
            // The three link handlers share one rule. With a custom opener, the Midavel link gets
            // the current I2 language code appended as a query parameter. Without one,
            // Application.OpenURL opens the bare link.
            buttonActions[termsLinkButton.uiAction] = _ =>
            {
                if (signupData.Links.OpenURL != null)
                {
                    string linktoOpen = isMidavelConsent ? signupData.Links.midavelTermsAndConditions() : signupData.Links.partnerTermsAndConditions();
                    if (isMidavelConsent)
                    {
                        // The "&" assumes the Midavel link already has a query string.
                        linktoOpen += $"&lang={I2.Loc.LocalizationManager.CurrentLanguageCode}";
                    }
                    signupData.Links.OpenURL(linktoOpen);
                }
                else
                {
                    Application.OpenURL(isMidavelConsent
                        ? signupData.Links.midavelTermsAndConditions()
                        : signupData.Links.partnerTermsAndConditions());
                }
                    
            };

            buttonActions[privacyLinkButton.uiAction] = _ =>
            {
                if (signupData.Links.OpenURL != null)
                {
                    string linktoOpen = isMidavelConsent ? signupData.Links.midavelPrivacyPolicy() : signupData.Links.partnerPrivacyPolicy();
                    if (isMidavelConsent)
                    {
                        linktoOpen += $"&lang={I2.Loc.LocalizationManager.CurrentLanguageCode}";
                    }
                    signupData.Links.OpenURL(linktoOpen);
                }
                else
                {
                    Application.OpenURL(isMidavelConsent
                        ? signupData.Links.midavelPrivacyPolicy()
                        : signupData.Links.partnerPrivacyPolicy());
                }
            };
            
            buttonActions[marketingLinkButton.uiAction] = _ =>
            {
                if (signupData.Links.OpenURL != null)
                {
                    string linktoOpen = isMidavelConsent ? signupData.Links.midavelMarketingConsent() : signupData.Links.partnerMarketingConsent();
                    if (isMidavelConsent)
                    {
                        linktoOpen += $"&lang={I2.Loc.LocalizationManager.CurrentLanguageCode}";
                    }
                    signupData.Links.OpenURL(linktoOpen);
                }
                else
                {
                    Application.OpenURL(isMidavelConsent
                        ? signupData.Links.midavelMarketingConsent()
                        : signupData.Links.partnerMarketingConsent());
                }
            };

        }

        public override void SetupInputFields()
        {
            termsToggle.SetController(inputFieldAnimationController, slideKeyboardAnimator);
            marketingToggle.SetController(inputFieldAnimationController, slideKeyboardAnimator);
        }

        private void OnFormChanged()
        {
            // One validity value drives both the bulk-select button swap and the shared next
            // button.
            var isValid  = IsFormValid();
            
            SetButtonState(isValid);
            
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, isValid);
        }

        private void OnAcceptAllButtonClicked(object obj)
        {
            // The chained assignment sets both toggles. Each toggle fires its own listener only if
            // its value changed, and that listener updates the record and the buttons.
            termsToggle.toggle.isOn = marketingToggle.toggle.isOn = true;
        }
        
        private void OnDeselectAllButtonClicked(object obj)
        {
            // OnShow also calls this with null, and the argument is never read.
            termsToggle.toggle.isOn = marketingToggle.toggle.isOn = false;
        }
        
        private void SetButtonState(bool isValid)
        {
            // A valid form shows deselect-all and an invalid one shows accept-all, so exactly one
            // of the two is active after each call.
            deselectAllButton.gameObject.SetActive(isValid);
            acceptAllButton.gameObject.SetActive(!isValid);
        }

        private void SendForm(object obj)
        {
            // Nothing is sent unless the record passes IsAllAccepted. The buttons go into the
            // loading state before the request and switch to try-again only when the callback
            // reports failure.
            if (IsFormValid())
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                
                controller.AcceptConsent(permission, success =>
                {
                    if (!success)
                    {
                        buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
                    }
                });    
            }
        }

        private void OnNextDisabledButtonClicked(object obj)
        {
            // Only the toggles whose validator reports off are animated.
            AnimateInvalidToggles(true);
        }
        
        private bool IsFormValid(bool animate = false)
        {
            var isValid = permission.IsAllAccepted();

            if (animate && !isValid)
            {
                AnimateInvalidToggles(false);
            }

            return isValid;
        }

        private void AnimateInvalidToggles(bool ignoreCurrentState)
        {
            if (!termsToggle.IsValid)
            {
                termsToggle.AnimateInvalid(ignoreCurrentState);
            }

            if (!marketingToggle.IsValid)
            {
                marketingToggle.AnimateInvalid(ignoreCurrentState);
            }
        }
        
        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            // Builds the message from the code and the text and shows it through the shared
            // buttons' red error display.
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }
    }
}
