/*
 * Numeric error codes for the signup wizard, grouped by hundreds per area: 1xx email and password,
 * 2xx password reset, 3xx profile and consent, 4xx Facebook, 5xx state machine.
 */
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public enum ErrorCode
	{
		/// <summary>
		/// NONE is zero, so a default ErrorCode value means no error.
		/// </summary>
		NONE = 0,

		// Create / login with email & password
		ErrorCreateLoginDoesUserExists = 100,
		ErrorCreateUserEmail = 102,
		ErrorLoginWithPassword = 103,

		// ResetPassword
		ErrorRequestPasswordRecovery = 200,
		ErrorVeryfyRecoverPasswordCode = 201,
		ErrorResetPasswordEnterPassword = 202,

		// UserProfile
		ErrorSetUserProfile = 300,
		ErrorGetProfileData = 301,
		ErrorGetUserConsent = 302,
		ErrorAcceptConsent = 303,

		// FB
		ErrorConnectFacebookMissingPermissions = 400,
		ErrorConnectFacebook = 401,
		ErrorSetUserProfileFacebook = 402,
		ErrorGetFacebookProfileData = 403,

		// Statemachine
		ErrorStateMachineTransitionError = 500,

	}
}
