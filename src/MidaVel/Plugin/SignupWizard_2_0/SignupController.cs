/*
 * Wraps the identity backend for a sign-up and login wizard. Each operation calls the backend
 * asynchronously, and its callback updates the UserModel (active email, profile, authentication
 * method) or the ConsentModel. Failures go through ErrorHandler, and the caller's callback runs
 * last. An Animator-based StateMachineController is driven by the bools and triggers set here
 * ("UserDetailsCreated", "MidavelConsentGiven", "PartnerConsentGiven", "UserDataSet"). The email
 * steps depend on order: DoesUserExist or RequestResetPassword stores the active email, and the
 * later password, login and recovery calls read it back. SetStartAllOver wipes models and
 * navigation for a fresh run.
 */
using System;
using I2.Loc;
using MidaVel.Plugin.Backend;
using MidaVel.Interface;
using UnityEngine;
using MidaVel.Plugin;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    public class SignupController
    {
        private IIdentity backend;
        /// <summary>
        /// Public so the popup can preset the active email before the flow starts; it carries the
        /// email, profile and authentication method from one step to the next.
        /// </summary>
        public UserModel userModel;
        private ConsentModel consentModel;
        private ErrorHandler errorHandler;

        public SignupController(IIdentity identityBackend, Animator states, Action<FlowState, object> onFlowStateUpdated, Action<ErrorCode, string> onError)
        {
            backend = identityBackend;
            // The state machine reports through the private OnError below, so ErrorCode.NONE is
            // dropped before it reaches the external handler.
            StateController = new StateMachineController(this, states, onFlowStateUpdated, OnError);

            userModel = new UserModel();
            consentModel = new ConsentModel();
            errorHandler = new ErrorHandler(onError);
        }

        /// <summary>
        /// Reports LoginAborted once the user closes the flow; otherwise it reports whatever the
        /// last successful create, Facebook sign-up, login or reset set.
        /// </summary>
        public AuthenticationMethod SignupAuthenticationMethod {get { return userModel.AuthenticationMethod; }} 
        public StateMachineController StateController { get; private set; }

        internal UserProfile GetActiveUserProfile()
        {
            return userModel.ActiveUserProfile;
        }

        internal Consent GetMidavelConsent()
        {
            return consentModel.MidaVelPermission;
        }

        internal Consent GetPartnerConsent()
        {
            return consentModel.PartnerPermission;
        }

        private void OnError(ErrorCode code)
        {
            // NONE is the success code every backend callback here passes, so filtering it keeps
            // the handler limited to real failures.
            if (code == ErrorCode.NONE)
            {
                return;
            }

            errorHandler.OnError(code);
        }

        internal void SetStartAllOver()
        {
            // Models are cleared before StateController.Clear, which empties the back stack and
            // rebinds the Animator to its default state and parameters.
            userModel.Clear();
            consentModel.Clear();
            StateController.Clear();
        }

        internal void CloseFlow(bool userAborted)
        {
            // Only an abort overwrites the method; a normal close keeps whatever the last
            // successful step set, and the popup reports that value when it closes.
            if (userAborted)
            {
                userModel.AuthenticationMethod = AuthenticationMethod.LoginAborted;
                
            }
            // Sends FlowState.Exit to the popup, which closes itself in response.
            StateController.ExitSignupFlow();
        }

        internal void ConnectWithFacebook(Action<bool> callback)
        {
            SignupFacebookConnection.ConnectWithFacebook(backend, (error, userProfile) =>
            {
                
                // On success the fetched profile becomes the active one and the method is NewUser;
                // failures are not routed to OnError here, the callback just gets false.
                if (error == ErrorCode.NONE)
                {
                    userModel.ActiveUserProfile = userProfile;
                    userModel.AuthenticationMethod = AuthenticationMethod.NewUser;
                    callback(true);
                }
                else
                {
                    
                    callback(false);
                }
            });
        }

        internal void CreateUserEmail(string email, DoesUserExistResult callback)
        {
            
            // Same path as LoginUserEmail: any non-Error answer stores the email, and the caller
            // branches on the result.
            DoesUserExist(email, callback);
        }

        internal void CreateNewUserPassword(string password, CreateUserResult callback)
        {
            // Uses the email stored by a prior DoesUserExist or preset by the popup; results other
            // than OK and Error reach the callback with no error and no method change.
            backend.CreateUser(userModel.GetActiveEmail(), password, result =>
            {
                if (result == CreateUserResults.OK)
                {
                    userModel.AuthenticationMethod = AuthenticationMethod.NewUser;
                }
                else if (result == CreateUserResults.Error)
                {
                    OnError(ErrorCode.ErrorCreateUserEmail);
                }

                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        internal void LoginUserEmail(string email, DoesUserExistResult callback)
        {
            
            DoesUserExist(email, callback);
        }

        internal void LoginWithPassword(string password, Action<TokenResult> callback)
        {
            backend.Login(userModel.GetActiveEmail(), password, result =>
            {
                if (result == TokenResult.TokenOk)
                {
                    userModel.AuthenticationMethod = AuthenticationMethod.ExistingUser;
                }
                else if (result == TokenResult.NetworkError)
                {
                    OnError(ErrorCode.ErrorLoginWithPassword);
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        private void DoesUserExist(string email, DoesUserExistResult callback)
        {
            backend.DoesUserExist(email, result =>
                {
                    // Exists and does-not-exist both count as success here, so the email is stored
                    // either way and only Error is reported.
                    var success = result != SigninOrCreateResults.Error;
                    if (!success)
                    {
                        OnError(ErrorCode.ErrorCreateLoginDoesUserExists);
                    }

                    if (success)
                    {
                        userModel.SetActiveEmail(email);
                    }

                    if (callback != null)
                    {
                        callback(result);
                    }
                }
            );
        }

        private void SetUserDetailsTrigger()
        {
            // A missing profile counts as incomplete, so the bool is false rather than throwing.
            bool userDetailsSet = userModel.ActiveUserProfile != null && userModel.ActiveUserProfile.HasRequiredUserData();
            StateController.SetStateBool("UserDetailsCreated", userDetailsSet);
        }

        private void SetConsentTriggers()
        {
            StateController.SetStateBool("MidavelConsentGiven", consentModel.MidaVelPermission.IsAllAccepted());
            StateController.SetStateBool("PartnerConsentGiven", consentModel.PartnerPermission.IsAllAccepted());
        }

        /// <summary>
        /// Chained: profile first, then consent, so all three bools are set before "UserDataSet"
        /// fires and the Animator transition reads current values; a failure in either call reports
        /// its code and fires no trigger.
        /// </summary>
        internal void CheckUserState()
        {
            userModel.RetrieveUserProfile(backend, userError =>
            {
                if (userError == ErrorCode.NONE)
                {
                    SetUserDetailsTrigger();

                    consentModel.RetrieveUserConsent(backend, consentError =>
                    {
                        if (consentError == ErrorCode.NONE)
                        {
                            SetConsentTriggers();
                            StateController.SetStateTrigger("UserDataSet");
                        }
                        else
                        {
                            OnError(consentError);
                        }
                    });
                }
                else
                {
                    OnError(userError);
                }
            });
        }

        internal void SetUserProfile(UserProfile profile, Action<bool> callback)
        {
            userModel.SetUserProfile(backend, profile, error =>
            {
                var success = error == ErrorCode.NONE;

                if (!success)
                {
                    OnError(error);
                }

                if (success)
                {
                    // Refreshes the details bool from the stored profile so the Animator's next
                    // transition sees the saved data.
                    SetUserDetailsTrigger();
                }
                if (callback != null)
                {
                    callback(success);
                }
                
            });
        }

        internal void AcceptConsent(Consent permission, Action<bool> callback)
        {
            consentModel.AcceptConsent(backend, permission, error =>
            {
                var success = error == ErrorCode.NONE;

                if (!success)
                {
                    OnError(error);
                }

                if (success)
                {
                    // Both consent bools are re-evaluated, not just the one for the accepted
                    // permission.
                    SetConsentTriggers();
                }

                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        internal void RequestResetPassword(string email, Action<bool> callback)
        {
            backend.RequestResetPassword(email, success =>
            {
                if (!success)
                {
                    OnError(ErrorCode.ErrorRequestPasswordRecovery);
                }

                // The email is stored only on success; VeryfyRecoverPasswordCode and
                // ResetPasswordEnterPassword then read it back.
                if (success)
                {
                    userModel.SetActiveEmail(email);
                }

                if (callback != null)
                {
                    callback(success);
                }
            });
        }

        internal void VeryfyRecoverPasswordCode(string code, Action<TokenResult> callback)
        {
            backend.VerifyRecoverPasswordCode(code, userModel.GetActiveEmail(), result =>
            {
                // As in login, only NetworkError is reported; other non-TokenOk results reach just
                // the callback.
                if (result == TokenResult.NetworkError)
                {
                    OnError(ErrorCode.ErrorVeryfyRecoverPasswordCode);
                }

                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        internal void ResetPasswordEnterPassword(string newPassword, Action<bool> callback)
        {
            backend.RecoverPasswordSetnewPassword(userModel.GetActiveEmail(), newPassword, success =>
            {
                if (!success)
                {
                    OnError(ErrorCode.ErrorResetPasswordEnterPassword);
                }

                if (success)
                {
                    // A completed reset leaves the user signed in as an existing account in the
                    // method reported on close.
                    userModel.AuthenticationMethod = AuthenticationMethod.ExistingUser;
                }
                if (callback != null)
                {
                    callback(success);
                }
            });
        }
    }
}
