/*
 * Each button at or past the number of children is hidden; each shown button gets that child's
 * avatar, name and an action to pick them.
 */
using System.Collections.Generic;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opened from the settings' select-child button (prefab "ChildAccountSelectionPopup"): a button per child profile with
/// its avatar and name; choosing one makes that child the one playing (AccountService.Child).
/// </summary>
public class ChildAccountSelectionPopup : Popup
{
    [SerializeField] private List<PopupButton> childrenButtons;
    [SerializeField] private ChildAvatarLookup childAvatarLookup;

    public override void Show(object viewObject)
    {
        base.Show(viewObject);

        Child[] children = AccountService.Player.childs;
        for (int i = 0; i < childrenButtons.Count; i++)
        {
            // With 2 children and 4 buttons, buttons 0 and 1 show while 2 and 3 are hidden and
            // skipped by the continue below.
            childrenButtons[i].gameObject.SetActive(i < children.Length);
            if (i >= children.Length)
            {
                continue;
            }

            // Declared inside the loop, so each button's action captures its own child rather than
            // the last one.
            Child child = children[i];
            // The avatar index picks a sprite from the list for the child's gender; a gender that
            // is neither Boy nor Girl leaves the button's sprite unchanged.
            if (child.profileData.gender == Gender.Boy)
            {
                childrenButtons[i].GetComponent<Image>().sprite = childAvatarLookup.boyAvatarSprites[child.profileData.avatar];
            }
            else if (child.profileData.gender == Gender.Girl)
            {
                childrenButtons[i].GetComponent<Image>().sprite = childAvatarLookup.girlAvatarSprites[child.profileData.avatar];
            }
            childrenButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = child.profileData.name;
            availableActions[childrenButtons[i].uiAction] = o =>
            {
                AccountService.Child = child;
                OnCloseClick();
            };
        }
    }
}
