/*
 * Collects a new account's personal details and submits them as a UserProfile. Awake registers
 * validators and change listeners and builds the sorted country and phone code arrays from
 * LocationService. OnShow then fills empty fields from the controller's active profile. Typed
 * edits arrive through field listeners and picker results through NativePickerFieldUpdated, and
 * both end in OnFormChanged, which rechecks the five validated fields and sets the shared buttons.
 * On iOS and Android the birthday, country and phone code fields open native pickers, and choosing
 * a country or a phone code prefills the other one. SendForm builds the profile, passes it to the
 * controller and shows try-again on failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using MidaVel.Plugin.Location;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class UI_SignupStepCreateAccountDetails : UI_SignupStep
    {
        [SerializeField] private UI_AnimateableInputField firstNameInput;
        [SerializeField] private UI_AnimateableInputField lastNameInput;
        [SerializeField] private UI_AnimateableInputField birthdayInput;
        [SerializeField] private UI_AnimateableInputField countryInput;
        [SerializeField] private UI_AnimateableInputField zipCodeInput;
        [SerializeField] private UI_AnimateableInputField phoneCodeInput;
        /// <summary>
        /// This is a plain input field with no validator, so the phone number never affects form
        /// validity.
        /// </summary>
        [SerializeField] private TMP_InputField phoneInput;
        [SerializeField] private TMP_Dropdown genderDropdown;
        [SerializeField] private UI_SignupCommonButtons buttons;

        /// <summary>
        /// This array is sorted separately from phoneCodeList, so the same index in the two arrays
        /// need not belong to one country. Each picker maps its result back through its own array.
        /// </summary>
        private string[] countryList;
        /// <summary>
        /// Holds one entry per country with no de-duplication, so a code shared by several
        /// countries appears once for each of them.
        /// </summary>
        private string[] phoneCodeList;
        /// <summary>
        /// Placeholder text for the picker-driven fields. DefaultValidation and PrefillField treat
        /// it the same as empty text.
        /// </summary>
        private const string DEFAULT_TEXT = "Select";
        
        private void Awake()
        {
            CreateValidators();
            CreateOnListeners();
            CreateInputLists();
        }

        private void CreateInputLists()
        {
            countryList = LocationService.Instance.CountriesDetails.Select(c => c.country).OrderBy(name => name).ToArray();
            phoneCodeList = LocationService.Instance.CountriesDetails.Select(c => c.phoneCode).OrderBy(code => code).ToArray();
        }

        private void CreateValidators()
        {
            // Any non-empty text passes, including text that is only whitespace.
            firstNameInput.Setvalidator(() => !string.IsNullOrEmpty(firstNameInput.field.text));
            lastNameInput.Setvalidator(() => !string.IsNullOrEmpty(lastNameInput.field.text));
            birthdayInput.Setvalidator(() =>
            {
                // Fails when the text is not an exact yyyy-MM-dd date, for example when it still
                // shows the Select placeholder.
                if (GetBirthDateValue(out var deserialized))
                {
                    // Age is measured in days divided by 365, so the threshold is 18 × 365 = 6570
                    // days between the parsed midnight and the current local time.
                    var difference = (DateTime.Now - deserialized).TotalDays / 365f;
                    return difference >= 18f;
                }

                return false;
            });
            // Country reads the label text because the picker fills it; the user does not type it.
            countryInput.Setvalidator(() => DefaultValidation(countryInput.text.text));
            zipCodeInput.Setvalidator(() => DefaultValidation(zipCodeInput.field.text));
        }
        
        private void CreateOnListeners()
        {
            firstNameInput.field.onValueChanged.AddListener(_ => OnFormChanged(firstNameInput));
            lastNameInput.field.onValueChanged.AddListener(_ => OnFormChanged(lastNameInput));
            zipCodeInput.field.onValueChanged.AddListener(_ => OnFormChanged(zipCodeInput));
            phoneInput.onValueChanged.AddListener(_ => OnFormChanged(zipCodeInput));
        }
        
        public override void SetupButtons(Dictionary<string, Action<object>> buttonActions)
        {
            buttons.SetButtonEventIds(FlowState.ToString());

            buttonActions[buttons.nextDisabledButton.uiAction] = OnNextDisabledButtonClicked;
            buttonActions[buttons.nextButton.uiAction] = OnNextButtonClicked;
            buttonActions[buttons.tryAgainButton.uiAction] = OnTryAgainClicked;
            buttonActions[birthdayInput.GetComponent<PopupButton>().uiAction] = OnBirtDaySelectClicked;
            buttonActions[countryInput.GetComponent<PopupButton>().uiAction] = OnCountrySelectClicked;
            buttonActions[phoneCodeInput.GetComponent<PopupButton>().uiAction] = OnPhoneCodeSelectClicked;
        }

        public override void SetupInputFields()
        {
            // Only the three typed fields share the autocomplete list. The birthday and country
            // pickers get none.
            var autoCompleteList = new List<TMP_InputField> {firstNameInput.field, lastNameInput.field, zipCodeInput.field};
            
            firstNameInput.SetController(inputFieldAnimationController, slideKeyboardAnimator, autoCompleteList);
            lastNameInput.SetController(inputFieldAnimationController, slideKeyboardAnimator, autoCompleteList);
            birthdayInput.SetController(inputFieldAnimationController, slideKeyboardAnimator);
            countryInput.SetController(inputFieldAnimationController, slideKeyboardAnimator);
            zipCodeInput.SetController(inputFieldAnimationController, slideKeyboardAnimator, autoCompleteList);
        }

        private bool DefaultValidation(string text)
        {
            return !(string.IsNullOrEmpty(text) || text == DEFAULT_TEXT);
        }
        
        private void OnBirtDaySelectClicked(object obj)
        {
			// On other platforms no picker opens, so the click does nothing.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
                if (!GetBirthDateValue(out var date))
                {
                    // An empty or unparseable field opens the picker on today's date.
                    date = DateTime.Now;
                }
                
                NativePicker.Instance.ShowDatePicker(NativePicker.GetScreenRect(birthdayInput.gameObject), date, val =>
                {
                    // Written in the same yyyy-MM-dd format that GetBirthDateValue parses, so the
                    // validator reads back what the picker sets.
                    birthdayInput.text.text = NativePicker.ConvertToDateTime(val).ToString("yyyy-MM-dd");
                    NativePickerFieldUpdated(birthdayInput);
                });
			}
        }

        private bool GetBirthDateValue(out DateTime datetime)
        {
            return DateTime.TryParseExact(birthdayInput.text.text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime);
        }

        private void OnPhoneCodeSelectClicked(object obj)
        {
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				NativePicker.Instance.ShowCustomPicker(NativePicker.GetScreenRect(phoneCodeInput.gameObject), phoneCodeList, val =>
				{
					// val is an index into the sorted phoneCodeList shown in the picker.
					var phoneCode = phoneCodeList[ val ];
					phoneCodeInput.text.text = "+" + phoneCode;

					// When several countries share the code, the first one in CountriesDetails
					// order is used. The country is written only if the field is empty or shows
					// Select, so a country already chosen is kept.
					PrefillField(countryInput.text, LocationService.Instance.CountriesDetails.First(o => o.phoneCode == phoneCode).country);
					NativePickerFieldUpdated(phoneCodeInput);
				});
			}
        }

        private void OnCountrySelectClicked(object obj)
        {
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android)
			{
				NativePicker.Instance.ShowCustomPicker(NativePicker.GetScreenRect(countryInput.gameObject), countryList, val =>
				{
					// val is an index into the sorted countryList, not into CountriesDetails.
					var country = countryList[ val ];
					countryInput.text.text = country;
                    
					// Adds the plus sign that the phone code field shows. As with the country, an
					// existing phone code is not replaced.
					PrefillField(phoneCodeInput.text, "+" + LocationService.Instance.CountriesDetails.First(o => o.country == country).phoneCode);
					NativePickerFieldUpdated(countryInput);
				});
			}
        }

        private void NativePickerFieldUpdated(UI_AnimateableInputField field)
        {
            // The picker sets the text directly, so no input listener fires. This refreshes the
            // field and rechecks the form by hand.
            field.UpdateField();
            OnFormChanged();
        }
        
        public override void OnShow(object payload)
        {
            // Prefilling comes before validation so the buttons reflect the restored values.
            PrefillFields();
            OnFormChanged();
        }

        private void OnNextDisabledButtonClicked(object obj)
        {
            AnimateInvalidFields(true);
        }
        
        private void OnNextButtonClicked(object obj)
        {
            SendForm();
        }
        
        private void OnTryAgainClicked(object obj)
        {
            SendForm();
        }

        private void SendForm()
        {
            UserProfile profileData = null;
            var isValid = IsFormValid();

            if (isValid)
            {
                profileData = CreateProfileData();
            }

            // The short-circuit keeps profileData from being read while it is still null. Both
            // invalid fields and a profile lacking required data go to try-again without sending a
            // request.
            if (isValid && profileData.HasRequiredUserData())
            {
                buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Loading, false);
                
                controller.SetUserProfile(profileData, success =>
                {
                    if (!success)
                    {
                        OnFormError();
                    }
                });    
            }
            else
            {
                OnFormError();
            }
        }

        private UserProfile CreateProfileData()
        {
            // First and last name are joined with a space and sent together as name.
            return new UserProfile
            {
                name = firstNameInput.field.text + " " + lastNameInput.field.text,
                birthday = birthdayInput.text.text,
                gender = genderDropdown.value,
                country = countryInput.text.text,
                zip = zipCodeInput.field.text,
                phone_number = phoneInput.text,
                phone_code = phoneCodeInput.text.text,
            };
        }

        private void OnFormError()
        {
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.TryAgain, false);
        }
        
        private void OnFormChanged(UI_AnimateableInputField field = null)
        {
            // Unity's object-to-bool check is false for null, so calls made without a field skip
            // the refresh.
            if (field)
            {
                field.UpdateField();
            }
            
            var isValid = IsFormValid();
            buttons.SetButtonState(UI_SignupCommonButtons.ButtonStates.Input, isValid);
        }

        /// <summary>
        /// Each invalid field animates on its own, and valid fields are left as they are.
        /// </summary>
        private void AnimateInvalidFields(bool ignoreCurrentState = false)
        {
            if (!firstNameInput.IsValid)
            {
                firstNameInput.AnimateInvalid(ignoreCurrentState);
            }

            if (!lastNameInput.IsValid)
            {
                lastNameInput.AnimateInvalid(ignoreCurrentState);
            }
            
            if (!birthdayInput.IsValid)
            {
                birthdayInput.AnimateInvalid(ignoreCurrentState);
            }
            
            if (!countryInput.IsValid)
            {
                countryInput.AnimateInvalid(ignoreCurrentState);
            }
            
            if (!zipCodeInput.IsValid)
            {
                zipCodeInput.AnimateInvalid(ignoreCurrentState);
            }
        }

        private bool IsFormValid(bool animate = false)
        {
            // Using &= evaluates IsValid on every field with no short-circuit. Phone code, phone
            // number and gender are not part of validity.
            var isValid = true;
            isValid &= firstNameInput.IsValid;
            isValid &= lastNameInput.IsValid;
            isValid &= birthdayInput.IsValid;
            isValid &= countryInput.IsValid;
            isValid &= zipCodeInput.IsValid;

            if (!isValid && animate)
            {
                AnimateInvalidFields();
            }

            return isValid;
        }

        private void PrefillFields()
        {
            var profile = controller.GetActiveUserProfile();

            // Each PrefillField writes only into a field that is empty or shows Select, and it
            // skips null or empty profile values, so entries made earlier survive a return to this
            // step.
            PrefillField(firstNameInput.field, profile.GetFirstName());
            PrefillField(lastNameInput.field, profile.GetLastName());
            // Gender is the one value set unconditionally, so it replaces any earlier dropdown
            // choice.
            genderDropdown.value = profile.GetGender();
            PrefillField(birthdayInput.text, profile.GetBirthdayString());
            PrefillField(countryInput.text, profile.country);
            PrefillField(zipCodeInput.field, profile.zip);
            PrefillField(phoneCodeInput.text, profile.phone_code);
            PrefillField(phoneInput, profile.phone_number);
        }
        
        /// <summary>
        /// There are two overloads because the typed fields are TMP_InputField and the picker
        /// fields are plain TMP_Text labels. Both follow the same rule.
        /// </summary>
        private void PrefillField(TMP_InputField field, string newText)
        {
            if (string.IsNullOrEmpty(newText)) return;

            if (string.IsNullOrEmpty(field.text) || field.text == DEFAULT_TEXT)
            {
                field.text = newText;
            }
        }
        
        private void PrefillField(TMP_Text text, string newText)
        {
            if (string.IsNullOrEmpty(newText)) return;

            if (string.IsNullOrEmpty(text.text) || text.text == DEFAULT_TEXT)
            {
                text.text = newText;
            }
        }
        
        public override void ShowError(ErrorCode errorCode, string errorMessage)
        {
            // Uses the same error path as the consent step: the formatted message appears in the
            // shared buttons' red error display.
            buttons.OnRedError(GenerateErrorString(errorCode, errorMessage));
        }

        public override void ClearInputFields()
        {
            // The picker-driven birthday and country fields go back to the Select placeholder. The
            // typed fields and the phone code go back to empty.
            firstNameInput.field.text = string.Empty;
            lastNameInput.field.text = string.Empty;
            birthdayInput.text.text = DEFAULT_TEXT;
            countryInput.text.text = DEFAULT_TEXT;
            zipCodeInput.field.text = string.Empty;
            phoneCodeInput.text.text = string.Empty;
		}

        [Conditional("UNITY_EDITOR")]
        private void SetEditorValues()
        {
            birthdayInput.text.text = "1985-09-08";
            var country = string.Empty;
            country = "debug_country";
            countryInput.text.text = country;
            NativePickerFieldUpdated(countryInput);
            
        }
    }
}
