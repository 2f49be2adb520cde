using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public static class StateActions
	{
		/// <summary>
		/// Public, unlike most actions here, so code outside this assembly can use it.
		/// </summary>
		public const string GotoConsentDirectly = "GotoConsentDirectly";

		// SIGNUP FLOW ACTIONS

		////// FIRST SCREENS: SIGNUP OR LOGIN

		/// <summary>
		/// Action an accompanying payload (for example, answers given in the UI) will fire this event to tell the state machine to proceed to the next ('Intro') state.
		/// </summary>
		internal const string ResetFlow = "ResetFlow";

		/// <summary>
		/// Action an accompanying payload (for example, answers given in the UI) will fire this event to tell the state machine to proceed to the next ('Intro') state.
		/// </summary>
		internal const string SignupIntro = "SignupIntro";

		/// <summary>
		/// Action in statemachine for moving to the next state which should result in the state of  'EnterCredentials', where the intention is that the user create's a MidaVel account using email/password.
		/// </summary>
		internal const string CreateUser = "CreateUser";

		/// <summary>
		/// Action in statemachine for moving to the next state which should result in the state of  'EnterCredentials', where the intention is that the user logs in, with the email/password they submitted.
		/// </summary>
		internal const string LoginUser = "LoginUser";

		//// STATE 'ENTERCREDENTIALS'

		/// <summary>
		/// Action in statemachine for moving to the next state which should result in the state of  'EnterCredentials', where the intention is that the user will given credentials for MidaVel.
		/// </summary>
		internal const string EnterCredentials = "EnterCredentials";


		/// <summary>
		/// Action in statemachine for moving to the next state which should result in the state of  'ConnectWithFacebook'.
		/// </summary>
		internal const string ConnectWithFacebook = "ConnectWithFacebook";


		/// <summary>
		/// Inside 'enter credentials' the user can switch between a mode for creating an account or logging in with email/password.
		/// </summary>
		internal const string SwitchEnterCredentialsMode = "SwitchEnterCredentialsMode";

		/// <summary>
		/// Action an accompanying payload (for example, answers given in the UI) will fire this event to tell the state machine to proceed to the next ('EnterCredentials') state.
		/// </summary>
		internal const string UserDetailsFilled = "UserDetailsCreated";


		// STATE 'MidavelConsent'

		/// <summary>
		/// Action an accompanying payload (for example, answers given in the UI) will fire this event to tell the state machine to proceed to the next ('EnterpartnerConsent') state.
		/// </summary>
		internal const string MidavelConsentGiven = "MidavelConsentGiven";



		// STATE 'PartnerConsent'

		/// <summary>
		/// Action an accompanying payload (for example, answers given in the UI) will fire this event to tell the state machine to proceed to the next ('End') state.
		/// </summary>
		internal const string PartnerConsentGiven = "PartnerConsentGiven";


		// RESET PASSWORD FLOW

		// STATE 'ResetPassword' (when sending a reset password request)

		/// <summary>
		/// Action an accompanying payload will send it from state 'IntroLoginFacebook' to 'ResetPassword'. 
		/// 
		/// This action requests a Backend that a new password should be set for this user. A number of steps are involved for this, but are not visible to the user of this state machine (the UI in effect).
		/// For example, the server-side of dalmenia:
		/// 1. Generates a number of sms/email fallback patterns that can be used when the key attached to the current playerID (the email) is lost. 
		/// 2. Generate SMS, Email
		/// 3. Send message to all fallbackPatterns (Email, sms)
		/// 4. Update metadata
		/// </summary>
		internal const string ResetPassword = "ResetPassword";


		// STATE 'VerifyResetCode' (when verifying received reset code)

		/// <summary>
		/// Action an accompanying with a code received does it for example SMS, email and asks user to plug in.
		/// </summary>
		internal const string VerifyResetCode = "VerifyResetCode";


		// STATE 'EnterNewPassword' (when entering a new password)

		internal const string EnterNewPassword = "EnterNewPassword";

		/// <summary>
		/// quite simply tells us new password was set, or not. If it has been set, it closes the sign-in flow.
		/// </summary>
		internal const string ResetSuccess = "ResetSuccess";

		/// <summary>
		/// This action is passed around, mostly, and triggers the state machine to check if the given credentials are okay (for dalmenia, with the dalmeniaapi server). Given that the credentials are correct, it proceeds to the next state.
		/// </summary>
		internal const string UserCredentialsVerified = "UserCredentialsVerified";

		/// <summary>
		/// Action that indicates that the user has data in the backend (including consent for these fields).
		/// </summary>
		internal const string UserDataSet = "UserDataSet";

		

		/// <summary>
		/// Public so code outside this assembly can fire these actions.
		/// </summary>
		public const string DalmeniaDetailsExists = "DalmeniaDetailsExists";
		public const string DalmeniaDetailsRequested = "DalmeniaDetailsRequested";
	}
}
