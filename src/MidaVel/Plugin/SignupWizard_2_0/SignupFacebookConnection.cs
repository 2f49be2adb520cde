/*
 * Connects a Facebook account in three chained backend calls: connect with the permission list,
 * fetch the Facebook profile, then save that profile as the user's profile data. Each failure ends
 * the chain by calling the callback with its own ErrorCode and a null profile. Only a saved
 * profile yields ErrorCode.NONE together with that profile.
 */
using System;
using UnityEngine;

using MidaVel.Plugin;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    static internal class SignupFacebookConnection
    {
        /// <summary>
        /// Mutable and static: SignupPopup replaces it from its data asset in Awake, so a connect
        /// uses whichever list was assigned last.
        /// </summary>
        public static string[] facebookPermissions = new string[]
        {
            "public_profile",
            "email",
            "user_friends",
            "user_birthday",
        };

        internal static void ConnectWithFacebook(IIdentity backend, Action<ErrorCode, UserProfile> connectionCallback)
        {
            backend.ConnectWithFacebook((isSuccessful, grantedPermissions, facebookErrorCode) => {


                if (isSuccessful)
                {
                    FBConnectRetrieveUserData(backend, connectionCallback);
                }
                else
                {


                    // A failed connect is split by whether permissions were granted: refused
                    // permissions get their own code, anything else is logged and reported as a
                    // generic connect error.
                    if (!grantedPermissions)
                    {
                        
                        connectionCallback(ErrorCode.ErrorConnectFacebookMissingPermissions, null);
                    }
                    else
                    {
                        Debug.Log(facebookErrorCode);
                        
                        connectionCallback(ErrorCode.ErrorConnectFacebook, null);
                    }
                }


            }, facebookPermissions);
        }

        static void FBConnectRetrieveUserData(IIdentity backend, Action<ErrorCode, UserProfile> callback)
        {
            backend.GetFacebookProfileData((isSuccessful, profile, error) =>
            {
                if (isSuccessful)
                {
                    
                    // The profile is saved before success is reported, so the controller's active
                    // profile matches what the backend now holds.
                    backend.SetProfileData(profile, setSuccessful =>
                    {
                        if (setSuccessful)
                        {
                            callback(ErrorCode.NONE, profile);
                        }
                        else
                        {
                            
                            callback(ErrorCode.ErrorSetUserProfileFacebook, null);
                        }
                    });
                }
                else
                {
                    Debug.Log(error);
                    
                    callback(ErrorCode.ErrorGetFacebookProfileData, null);
                }
                
            });    
        }
    }
}
