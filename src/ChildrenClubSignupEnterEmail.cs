/*
 * Popup that asks for a children's club email address and prefills it from storage. It checks the
 * format before handing the address to ChildrensClubArea. That check's callbacks close this popup
 * and open either the completed popup or the pre-signup popup.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using MidaVel.PopupMediator;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;

public class ChildrenClubSignupEnterEmail : Popup
{
	[SerializeField] TMP_InputField emailInputField = default;

	[SerializeField] TextMeshProUGUI errorText     = default;

	IEnumerator textAnimationRoutine = default;

	public override void Show(object viewObject)
	{
		base.Show(viewObject);
		// Empty when nothing has been stored under the key.
		emailInputField.text = FetchPreviouslyUsedEmail();
	}

	string FetchPreviouslyUsedEmail()
	{
		return PVStorage.GetString("ChildrensClub.Email", string.Empty);
	}

	public void SignupLinkTextClicked()
	{
		ChildrensClubArea.OpenMelririxChildrensClubSignup();
	}

	public void ActivateButtonClicked()
	{
		// An invalid format only shows the error text and leaves the popup open; no backend check
		// is made.
		if (emailInputField.text.IsValidEmailFormat())
		{
			ChildrensClubArea.DoMelririxCheck(emailInputField.text, OnExistingChildrensClubUser, OnNonExistingUser);

		} else
		{
			errorText.text         = "Indtast en gyldig email.";
			errorText.gameObject.SetActive(true);
		}
	}

	void OnExistingChildrensClubUser()
	{
		OnCloseClick();
		PopupUtility.OpenPopup("ChildrensClubSignupCompletedPopup", null);
	}

	void OnNonExistingUser()
	{
		OnCloseClick();
		PopupUtility.OpenPopup("ChildrensClubPreSignupPopup", null);
	}
}
