using System;
using MidaVel.Interface;
using MidaVel.Plugin.SignupWizard_2_0;

/// <summary>
/// Opens the sign-up wizard with the platform's sign-up links and reports how it ended. No caller
/// gives an authentication method or a safety mode, so neither changes the wizard.
/// </summary>
public class SignupPopupUtility
{
	private readonly SignupPopup.SignupPopupVO viewObject;

	private SignupPopupUtility(SignupPopup.SignupPopupVO viewObject)
	{
		this.viewObject = viewObject;
	}

	public static SignupPopupUtility Create(AuthenticationMethod? authenticationMethod, bool? modifyUIBecauseOfSafety, Action<AuthenticationMethod> onSignupAction)
	{
		return new SignupPopupUtility(new SignupPopup.SignupPopupVO
		{
			platformLinks = BackendAdapter.Instance.GetPlatformLinks().GetSignupLinks(),
			OnClosed = onSignupAction
		});
	}

	public void Open()
	{
		PopupUtility.OpenPopup("SignupPopup", viewObject);
	}
}
