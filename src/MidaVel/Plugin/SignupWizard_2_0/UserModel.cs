/*
 * Keeps the current user's authentication method, active email and profile. The email is checked
 * on both set and get, and an invalid one is logged and replaced by an empty string. Profile reads
 * and writes go through an IIdentity backend, and the result reaches the caller as an ErrorCode.
 */
using MidaVel.Interface;
using System;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class UserModel {
    private string activeEmail;

    public AuthenticationMethod AuthenticationMethod { get; set; }

    /// <summary>
    /// The User Active Email Login,
    /// </summary>
    public string GetActiveEmail() {
      // Validating on read means an empty or invalid email logs an error on every call and comes
      // back as an empty string.
      ValidateEmail();
      return activeEmail;
    }

    public void SetActiveEmail(string email) {
      activeEmail = email;
      // The value is stored before it is checked so an invalid one can be cleared; after
      // SetActiveEmail with text lacking '@' the stored email is empty.
      ValidateEmail();
    }

    private void ClearActiveEmail() {
      activeEmail = String.Empty;
    }

    private void ValidateEmail() {
      //validate current email.
      if (!Validation.IsValidEmail(activeEmail)) {
        Debug.LogError("active email is not valid" );
        ClearActiveEmail();
      }
    }

    public UserProfile ActiveUserProfile { get; set; }

    private void ClearUserProfile() {
      ActiveUserProfile = new UserProfile();
    }

    internal void Clear() {
      AuthenticationMethod = AuthenticationMethod.NONE;
      ClearActiveEmail();
      ClearUserProfile();
    }

    /// <summary>
    /// Retrieve user profile from backend.
    /// </summary>
    /// <param name="backend"></param>
    /// <param name="callback"></param>
    internal void RetrieveUserProfile(IIdentity backend, Action<ErrorCode> callback) {
        backend.GetProfileData((bool success, UserProfile data) => {
            if (success) {
              // A successful call with no data still counts as success and leaves an empty profile
              // instead of the previous one.
              if (data != null) {
                ActiveUserProfile = data;
              }
              else {
                ActiveUserProfile = new UserProfile();
              }
              callback(ErrorCode.NONE);
            }
            else {
                callback(ErrorCode.ErrorGetProfileData);
            }
        });
    }


    /// <summary>
    /// Consolidate user profile
    /// </summary>
    /// <param name="profile"></param>
    internal void UpdateProfile(UserProfile profile) {
      // Only fields that are empty in the active profile take non-empty incoming values, so data
      // already held is not overwritten here; only these six fields are merged.
      if (string.IsNullOrEmpty(ActiveUserProfile.birthday) && !string.IsNullOrEmpty(profile.birthday)) {
        ActiveUserProfile.birthday = profile.birthday;
      }
      if (string.IsNullOrEmpty(ActiveUserProfile.country) && !string.IsNullOrEmpty(profile.country)) {
        ActiveUserProfile.country = profile.country;
      }
      if (!ActiveUserProfile.gender.HasValue && profile.gender.HasValue) {
        ActiveUserProfile.gender = profile.gender;
      }
      if (string.IsNullOrEmpty(ActiveUserProfile.name) && !string.IsNullOrEmpty(profile.name)) {
        ActiveUserProfile.name = profile.name;
      }
      if (string.IsNullOrEmpty(ActiveUserProfile.zip) && !string.IsNullOrEmpty(profile.zip)) {
        ActiveUserProfile.zip = profile.zip;
      }
      if (string.IsNullOrEmpty(ActiveUserProfile.phone_number) && !string.IsNullOrEmpty(profile.phone_number)) {
        ActiveUserProfile.phone_number = profile.phone_number;
      }
    }

    internal void SetUserProfile(IIdentity backend, UserProfile profile, Action<ErrorCode> callback) {
      backend.SetProfileData(profile, (bool success) => {
        if (success) {
          // The active profile is replaced only after the backend reports success, and with the
          // same instance that was sent.
          ActiveUserProfile = profile;
          callback(ErrorCode.NONE);
        }
        else {
          callback(ErrorCode.ErrorSetUserProfile);
        }
      });
    }
  }
}
