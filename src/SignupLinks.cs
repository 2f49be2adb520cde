using System;

/// <summary>
/// The links the sign-up wizard shows, read when shown; OpenURL, when set, opens a link instead
/// of the wizard's own handling.
/// </summary>
public class SignupLinks
{
	public Func<string> signupMoreInfo;
	public Func<string> partnerTermsAndConditions;
	public Func<string> partnerPrivacyPolicy;
	public Func<string> partnerMarketingConsent;
	public Func<string> midavelTermsAndConditions;
	public Func<string> midavelPrivacyPolicy;
	public Func<string> midavelMarketingConsent;
	public Action<string> OpenURL;
}
