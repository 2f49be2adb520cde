/*
 * Form view of the add-child flow that collects a name, a gender from a dropdown and a birthdate.
 * The add button is enabled only while all three are filled. On add, the values are written into a
 * child and an add or edit event is dispatched. Awake runs one validation pass and hooks listeners
 * for the name and gender fields. The birthdate field has no listener, so the date handlers call
 * OnFormChanged themselves. After adding, the Done trigger fires with a flag that tells the done
 * view whether another child may still be added.
 */
using MidaVel.Plugin.SignupWizard_2_0;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;
using System.Globalization;
using Random = UnityEngine.Random;

namespace RalneLia.ChildrenAccountFlow
{
    public class AddChild : AddChildFlowState
    {
        [SerializeField]
        private PopupButton addButton;
        [SerializeField]
        private PopupButton closeButton;
        [SerializeField]
        private TMP_InputField nameInput;
        [SerializeField]
        private TMP_Dropdown genderInput;
        [SerializeField]
        private UI_AnimateableInputField birthdayInput;

        private SlideKeyboardAnimator slideKeyboardAnimator;
        private AddChildFlowPopup addChildFlowPopup;

        [SerializeField]
        private Color BtnActiveColor = Color.white;
        [SerializeField]
        private Color BtnInavctiveColor = Color.white;

        /// <summary>
        /// Validates once before any listener exists, so the add button starts with the right
        /// colour and interactable state.
        /// </summary>
        private void Awake()
        {
            OnFormChanged();
            CreateOnListeners();

            addChildFlowPopup = GetComponentInParent<AddChildFlowPopup>();
            slideKeyboardAnimator = GetComponent<SlideKeyboardAnimator>();
        }

        /// <summary>
        /// Clears the form each time the view is shown, for example when the done view's add-again
        /// returns here. The name ends up empty, so the add button is left disabled. Either the
        /// name listener revalidates, or the last validation already saw an empty name.
        /// </summary>
        private void OnEnable()
        {
            nameInput.text = string.Empty;
            genderInput.value = 0;
            birthdayInput.text.text = string.Empty;
        }

        /// <summary>
        /// Entries go into the action table shared by the popup, keyed by each button's uiAction.
        /// The birthday field carries its own PopupButton, which opens the date picker. The
        /// dictionary indexer replaces any entry already stored under the same key.
        /// </summary>
        public override void AssignButtonActions(Dictionary<string, Action<object>> actions)
        {
            base.AssignButtonActions(actions);

            actions[addButton.uiAction] = OnAddPressed;
            actions[closeButton.uiAction] = OnClosePanel;
            actions[birthdayInput.GetComponent<PopupButton>().uiAction] = OnBirtDaySelectClicked;
        }

        private void OnClosePanel(object obj)
        {
            PopupUtility.ClosePopup(null);
        }

        private void CreateOnListeners()
        {
            nameInput.onValueChanged.AddListener(_ => OnFormChanged());
            genderInput.onValueChanged.AddListener(_ => OnFormChanged());
        }

        #region Fields Validation

        /// <summary>
        /// Dropdown index 0 is the placeholder entry. The caption keeps its RGB but is drawn at
        /// half alpha until a real gender is picked.
        /// </summary>
        private void OnFormChanged()
        {
            bool valid = IsFormValid();

            if (valid)
                addButton.image.color = BtnActiveColor;
            else
                addButton.image.color = BtnInavctiveColor;
            addButton.interactable = valid;

            if (genderInput.value == 0)
                genderInput.captionText.color = new Color(genderInput.captionText.color.r, genderInput.captionText.color.g, genderInput.captionText.color.b, 0.5f);
            else
                genderInput.captionText.color = new Color(genderInput.captionText.color.r, genderInput.captionText.color.g, genderInput.captionText.color.b, 1.0f);
        }

        /// <summary>
        /// The three checks are ANDed. For example, a non-empty name, gender index 2 and a
        /// birthdate the field reports valid give true, while gender index 0 alone gives false.
        /// </summary>
        private bool IsFormValid(bool animate = false)
        {
            bool valid = true;

            //Validate Name
            valid &= !string.IsNullOrEmpty(nameInput.text);

            //Validate Gender
            valid &= genderInput.value != 0;

            //Validate birthdate
            valid &= birthdayInput.IsValid;

            return valid;
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// The count is read before AddNewChild runs, so it reflects the children before this one.
        /// With 4 existing children the flag is true. It is sent as the payload of the Done
        /// trigger.
        /// </summary>
        private void OnAddPressed(object obj)
        {
            bool lessThanFiveChildren = AccountService.Player.childs.Length < 5;

            AddNewChild();

            manager.StateMachine.ActivateNextStep(AddChildFlowTriggers.Done, lessThanFiveChildren);
        }

        private void AddNewChild()
        {
            var addChildFlowPopup = GetComponentInParent<AddChildFlowPopup>();
            // Create a new child.

            bool isDefaultChild = AccountService.Child.profileData.isDefaultCreated;

            // When the current child was created by default, that child is filled in and announced
            // as an edit instead of creating a new Child.
            Child newChild;
            if (isDefaultChild)
            {
                newChild = AccountService.Child;
            }
            else
            {
                newChild = new Child();
            }
            newChild.profileData.name = nameInput.text;
            // Stored one below the dropdown index to skip the placeholder: index 1 becomes 0 and
            // index 2 becomes 1.
            newChild.profileData.gender = genderInput.value - 1; 
            newChild.profileData.birthdate = (birthdayInput.text.text);
            // Cleared so the check above no longer treats this child as a default-created one.
            newChild.profileData.isDefaultCreated = false;


            // The avatar is a random index into the matching sprite list. Integer Random.Range
            // excludes its maximum, so with 6 boy sprites it yields 0 to 5. Any other dropdown
            // value leaves the avatar as it was.
            if (genderInput.value == 1)
                newChild.profileData.avatar = Random.Range(0, addChildFlowPopup.childAvatarLookup.boyAvatarSprites.Count);
            else if (genderInput.value == 2)
                newChild.profileData.avatar = Random.Range(0, addChildFlowPopup.childAvatarLookup.girlAvatarSprites.Count);

            // Notify everyone, taking appropriate actions if we're
            // editing or adding a child.
            if (isDefaultChild)
                Notifications.Instance.DispatchGameEvent(new EditChildEvent()
                {
                    editedChild =  newChild
                });
            else
                Notifications.Instance.DispatchGameEvent(new AddChildEvent()
                {
                    newChild = newChild
                });

            Notifications.Instance.Dispatch("Adding Child Closed");
            PVAdjust.Instance.FireAdjustEvent(PVAdjust.AdjustEvents.ChildAdded);
        }

        /// <summary>
        /// On Android and iOS, the native date picker opens over the field's screen rect. It is
        /// seeded with the parsed current text, or with today if the text does not parse. Its
        /// callback writes the chosen date as yyyy-MM-dd and revalidates. Other platforms fill in a
        /// fixed date instead.
        /// </summary>
        private void OnBirtDaySelectClicked(object obj)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if(!GetBirthDateValue(out DateTime dt))
                    dt = DateTime.Now;

                NativePicker.Instance.ShowDatePicker(NativePicker.GetScreenRect(birthdayInput.gameObject),
                dt, (long val) =>
                {
                    birthdayInput.text.text = NativePicker.ConvertToDateTime(val).ToString("yyyy-MM-dd");
                    OnFormChanged();
                });
            }
            else
            {
                birthdayInput.text.text = "1986-08-20";
            }

            // Also runs right away, so on other platforms the button reflects the filled date. On
            // mobile, the picker callback revalidates again once a date is chosen.
            OnFormChanged();
        }

        /// <summary>
        /// Accepts only the exact yyyy-MM-dd form the picker writes, parsed with the invariant
        /// culture. Empty text or any other format returns false and leaves datetime at its
        /// default.
        /// </summary>
        private bool GetBirthDateValue(out DateTime datetime)
        {
            return DateTime.TryParseExact(birthdayInput.text.text, "yyyy-MM-dd",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime);
        }
        #endregion
    }
}
