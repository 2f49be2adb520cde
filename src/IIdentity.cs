using MidaVel.Plugin.SignupWizard_2_0;
using System;
using UnityEngine;

/// <summary>
/// Central interface to identify a user via his/her password, or via a social network provided identity.
/// Once an identity has been determined it provides you with a UserContext object that is used to store and query user specific data.
/// 
/// This Identity interface hides all details about stateworking, account (creating, recovery etc) and so one. This thus is in charge of steering the signup/signin flow. 
/// It reports capabilities (of the implementing plugin) which influences the flow of the user interface.
/// </summary>
public interface IIdentity
{

	/// <summary>
	/// The purpose of this is to see if a user is known with this account before, or if they're new, so the login UI can act accordingly (create account)
	/// </summary>
	/// <param name="email">The email address entered by the user in the UI</param>
	/// <param name="callback">A delegate method to be called once there is a resoonse from the web request.</param>
	void DoesUserExist(string email, DoesUserExistResult callback);



	/// <summary>
	/// Create a new user with email and password. 
	/// </summary>
	void CreateUser(string email, string password, CreateUserResult callback);


	/// <summary>
	/// Login with email and password.
	/// </summary>
	void Login(string email, string password, LoginUserResult callback);

	/// <summary>
	/// The callback reports whether the reset request succeeded.
	/// </summary>
	void RequestResetPassword(string email, System.Action<bool> callback);

	/// <summary>
	/// Checks a reset code received for this email; NetworkError is kept apart from a rejected
	/// code.
	/// </summary>
	void VerifyRecoverPasswordCode(string code, string email, System.Action<TokenResult> callback);

	/// <summary>
	/// Sets the new password once the recovery code has been verified.
	/// </summary>
	void RecoverPasswordSetnewPassword(string email, string password, System.Action<bool> callback);


	/// <summary>
	/// The callback separates overall success from whether every requested permission was granted.
	/// </summary>
	void ConnectWithFacebook(ConnectedToFacebook callback, string[] permissions);


	void GetFacebookProfileData(GotProfileData callback);


	/// <summary>
	/// Reports whether any terms changed and which consents must be asked for again.
	/// </summary>
	void DoesAnyTermsNeedConsent(HasTermsBeenUpdatedResult callback);

	/// <summary>
	/// Give consent 
	/// </summary>
	void GiveConsent(Consent permission, Action<bool> callback);


	/// <summary>
	/// The bool reports success; the profile is only meaningful when it is true.
	/// </summary>
	void GetProfileData(Action<bool, UserProfile> callback);

	void SetProfileData(UserProfile profile, Action<bool> callback);
}

/// <summary>
/// Error means the lookup failed, not that the email is free.
/// </summary>
public delegate void DoesUserExistResult(SigninOrCreateResults result);
public delegate void CreateUserResult(CreateUserResults result);
public delegate void LoginUserResult(TokenResult result);
/// <summary>
/// The array lists the consents that still need acceptance when updated is true.
/// </summary>
public delegate void HasTermsBeenUpdatedResult(bool success, bool updated, Consent[] permissionsThatNeedUpdating);
public delegate void ConnectedToFacebook(bool success, bool GrantedAllPermissions, string error = "");
public delegate void GotProfileData(bool success, UserProfile Data, string error = "");
public enum SigninOrCreateResults
{
	EmailExists,
	NewEmail,
	Error
}
public enum CreateUserResults
{
	OK,
	DuplicateUser,
	Error
}
public enum TokenResult
{
	TokenOk,
	TokenNotOkay,
	NetworkError
}
