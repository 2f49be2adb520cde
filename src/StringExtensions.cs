using System.Text.RegularExpressions;

public static class StringExtensions
{
    /// <summary>
    /// Checks the form name@domain.tld only, with no spaces; not that the address exists.
    /// </summary>
    public static bool IsValidEmailFormat(this string text)
    {
        return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
