using System;

/// <summary>
/// Class that holds references to URLs used in the project
/// </summary>
public static class Urls
{
    /// <summary>
    /// Old FAQ URL. DEPRECATED. Use the following to retrieve the current FAQ URL
    /// MidaVel.Bank.API.getLocationURL(LocationUrlKind.FAQ, WaitingFor(urlStr => faqUrl = urlStr));
    /// </summary>
    [Obsolete("Slowly getting deprecated. Take a look in Urls.cs for an explanation")]
    public const string FAQ = "https://new.midavel.com/support-pv/?application_id=3#faq";
    /// <summary>
    /// Old consent URL. DEPRECATED. Use the following to retrieve the current consent URL
    /// MidaVel.Members.API.getConsentPageURL(language, WaitingFor(urlStr => consentUrl = urlStr));
    /// </summary>
    [Obsolete("Slowly getting deprecated. Take a look in Urls.cs for an explanation")]
    public const string CONSENT = "https://new.midavel.com/support-pv/?application_id=3#consent";
    /// <summary>
    /// Old privacy policy URL. DEPRECATED. Use the following to retrieve the current certificate URL.
    /// MidaVel.License.API.getMembersLicenseUrl(GameDataModel.Instance.SelectedLanguage, WaitingFor(certUrl => privacyPolicyUrl = certUrl));
    /// </summary>
    [Obsolete("Slowly getting deprecated. Take a look in Urls.cs for an explanation")]
    public const string PRIVACY_POLICY = "https://new.midavel.com/support-pv/?legal_package_id=13&section=privacy-policy&lang=da";
    /// <summary>
    /// Old terms and conditions URL. DEPRECATED. Use the following to retrieve the current certificate URL.
    /// MidaVel.License.API.getMembersLicenseUrl(GameDataModel.Instance.SelectedLanguage, WaitingFor(certUrl => termsAndConditionsUrl = certUrl));
    /// </summary>
    [Obsolete("Slowly getting deprecated. Take a look in Urls.cs for an explanation")]
    public const string TERMS_AND_CONDITIONS = "https://new.midavel.com/faq/?application_id=5&lang=da";
    /// <summary>
    /// Old contact URL. DEPRECATED. Use the following to retrieve the current certificate URL.
    /// MidaVel.License.API.getMembersLicenseUrl(GameDataModel.Instance.SelectedLanguage, WaitingFor(certUrl => contactUrl = certUrl));
    /// </summary>
    [Obsolete("Slowly getting deprecated. Take a look in Urls.cs for an explanation")]
    public const string CONTACT = "https://new.midavel.com/support-pv/?application_id=3#contact-us";
}
