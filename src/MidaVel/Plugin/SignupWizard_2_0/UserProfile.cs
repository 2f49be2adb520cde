/*
 * Holds the profile fields the wizard collects and converts them to and from JSON through LitJson.
 * FromJson reads a flat JSON object key by key, and the exporter registered by
 * UserProfileJsonExporter writes only fields that have values. Whether a profile is complete is
 * decided by a static, replaceable validator, and helper methods split the name and normalise the
 * birthday.
 */
using MidaVel.Plugin.LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  [Serializable]
  public class UserProfile {
    public string name;
    public string birthday;
    public int? gender;
    public string country;
    public string zip;

    public string phone_code;
    public string phone_number;

    /// <summary>
    /// Pass from outside to override behavior. 
    /// </summary>
    public static Func<UserProfile, bool> HasRequiredUserDataValidator =
          new Func<UserProfile, bool>((UserProfile profile) => {
            // By default a profile is complete when gender is set and name, birthday, country and
            // zip are non-empty; the phone fields are not required.
            return profile.gender.HasValue &&
              !(string.IsNullOrEmpty(profile.name) ||
              string.IsNullOrEmpty(profile.birthday) ||
              string.IsNullOrEmpty(profile.country) ||
              string.IsNullOrEmpty(profile.zip));
          });
    /// <summary>
    /// Check required UserData
    /// </summary>
    public bool HasRequiredUserData() {
      // If the validator has been set to null, every profile counts as incomplete.
      if (HasRequiredUserDataValidator != null) {
        return HasRequiredUserDataValidator(this);
      }
      return false;
    }

    public string GetFirstName() {
      if ( string.IsNullOrEmpty(name)) {
        return string.Empty;
      }
      // Splitting happens at the first space only, so a name 'a b c' gives first name 'a' and last
      // name 'b c'; a name with no space is all first name.
      int firstWhiteSpace = name.IndexOf(" ");
      if ( firstWhiteSpace >= 0 ) {
        return name.Substring(0, firstWhiteSpace);
      }
      return name;
    }

    public string GetLastName() {
      if (string.IsNullOrEmpty(name)) {
        return string.Empty;
      }
      int firstWhiteSpace = name.IndexOf(" ");
      if (firstWhiteSpace >= 0) {
        return name.Substring(firstWhiteSpace + 1);
      }
      return string.Empty;
    }

    /// <summary>
    /// Get Gender, 0 as fault,
    /// </summary>
    /// <returns></returns>
    public int GetGender() {
      if (gender.HasValue) {
        return gender.Value;
      }
      return 0;
    }

    /// <summary>
    /// Get Birthday, String.Empty as fault
    /// </summary>
    public string GetBirthdayString() {
            DateTime result;
            // The string must match yyyy-MM-dd exactly, so '1990-05-03 00:00' gives an empty
            // string; a match is written back in the same format.
            if (!string.IsNullOrEmpty(birthday) &&
                DateTime.TryParseExact(birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) {
                    return result.ToString("yyyy-MM-dd");
            }

      return String.Empty;
    }

    public static string SanitizeBirthday( string birthday ) {
      // Keeps only the text before the first space, for example dropping the time from '1990-05-03
      // 00:00:00'.
      string[] values = birthday.Split(' ');
      if (values.Length > 1 ) {
        return values[0];
      }
      return birthday;
    }

    /// <summary>
    /// Return UserProfile from JSON
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static UserProfile FromJson(string json) {
      UserProfile profile = new UserProfile();
      var data = JsonMapper.ToObject<Dictionary<string, object>>(json);

      foreach (var item in data) {
        // Null values and unrecognised keys leave the matching field unset.
        if (item.Value == null) continue;
        try {
          switch (item.Key) {
            case "name":
              profile.name = item.Value.ToString();
              break;
            case "birthday":
              profile.birthday = item.Value.ToString();
              break;
            case "gender":
              // gender is unboxed straight to int; a value stored as any other type throws, which
              // the catch below logs, leaving gender null.
              profile.gender = (int) item.Value;
              break;
            case "phone_number":
              profile.phone_number = item.Value.ToString();
              break;
            case "country":
              profile.country = item.Value.ToString();
              break;
            case "zip":
              profile.zip = item.Value.ToString();
              break;
          }
        } catch (Exception e) {
          // One bad field is logged and skipped so the rest of the profile still loads.
          Debug.Log("Error when parsing user profile " + item.Key + ". " + e.Message);
        }
      }
      return profile;
    }
  }

  /// <summary>
  /// Registers the JSON exporter for UserProfile objects.
  /// </summary>
  public static class UserProfileJsonExporter {

    private static bool isInitialized = false;

    public static void Initialize() {
      // The flag makes repeated calls register the exporter only once.
      if (!isInitialized) {
        isInitialized = true;
        JsonMapper.RegisterExporter<UserProfile>(ExportUserProfile);
      }
    }

    private static void ExportUserProfile(UserProfile profile, JsonWriter writer) {
      writer.WriteObjectStart();
      if (!string.IsNullOrEmpty(profile.name) && profile.name != String.Empty ) {
        writer.WritePropertyName("name");
        writer.Write(profile.name);
      }
      // A birthday of exactly '--' is left out like an empty one.
      if (!string.IsNullOrEmpty(profile.birthday) && profile.birthday != "--") {
        writer.WritePropertyName("birthday");
        writer.Write(profile.birthday);
      }
      // Gender 0 is still written, since only a missing value is skipped.
      if (profile.gender.HasValue) {
        writer.WritePropertyName("gender");
        writer.Write((int)profile.gender);
      }
      if (!string.IsNullOrEmpty(profile.phone_number)) {
        writer.WritePropertyName("phone_number");
        writer.Write(profile.phone_number);
      }
      if (!string.IsNullOrEmpty(profile.country)) {
        writer.WritePropertyName("country");
        writer.Write(profile.country);
      }
      if (!string.IsNullOrEmpty(profile.zip)) {
        writer.WritePropertyName("zip");
        writer.Write(profile.zip);
      }
      writer.WriteObjectEnd();
    }
  }
}
