/*
 * Simple input checks: email format, recovery code length and password length.
 */
using System.Text.RegularExpressions;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  /// <summary>
  /// Provides various validation functions.
  /// </summary>
  public static class Validation {
    internal static bool IsValidEmail(string text) {
      // Null or empty text fails before the case-insensitive regex is tried.
      return !string.IsNullOrEmpty(text) &&
          Regex.IsMatch(text, @"^(?(" + "\"" + @")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
    }

    internal static bool IsValidRecoveryCode(string code) {
      // Only the length is checked: exactly four characters of any kind.
      return code.Length == 4;
    }

    internal static bool IsPasswordValid( string password ) {
      return password.Length >= 6;
    }
  }
}
