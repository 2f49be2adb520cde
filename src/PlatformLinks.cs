/// <summary>
/// Holds link strings and maps them into a SignupLinks object. Each entry there is a lambda that
/// reads its field when invoked, so later changes to a field still show through. The melririx
/// fields fill the partner entries, and faq is not mapped.
/// </summary>
public class PlatformLinks
{
	public string signupMoreInfo;
	public string melririxTermsAndConditions;
	public string melririxPrivacyPolicy;
	public string melririxMarketingConsent;
	public string midavelTermsAndConditions;
	public string midavelPrivacyPolicy;
	public string midavelMarketingConsent;
	public string faq;

	public SignupLinks GetSignupLinks()
	{
		return new SignupLinks
		{
			signupMoreInfo = () => signupMoreInfo,
			partnerMarketingConsent = () => melririxMarketingConsent,
			partnerPrivacyPolicy = () => melririxPrivacyPolicy,
			partnerTermsAndConditions = () => melririxTermsAndConditions,
			midavelMarketingConsent = () => midavelMarketingConsent,
			midavelPrivacyPolicy = () => midavelPrivacyPolicy,
			midavelTermsAndConditions = () => midavelTermsAndConditions
		};
	}
}
