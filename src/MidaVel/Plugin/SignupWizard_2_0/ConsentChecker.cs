/*
 * Opens the signup popup at its consent step once two things have happened, in either order:
 * Activate has been called and a "TermsNeedUpdating" notification has arrived. Neither flag is
 * ever reset, so after both are set, every later notification or Activate call opens the popup
 * again.
 */
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using static MidaVel.Plugin.SignupWizard_2_0.SignupPopup;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0 {
	public class ConsentChecker
	{
		bool consentHasUpdated;
		bool activated;
		
		/// <summary>
		/// Registration happens at construction, so a notification sent before Activate is still
		/// remembered.
		/// </summary>
		public ConsentChecker()
		{
			Notifications.Instance.Register("TermsNeedUpdating", TermsNeedUpdating);
		}

		void TermsNeedUpdating(object payload)
		{
			consentHasUpdated = true;
			Check();
		}
	
		#region Activation
		public void Activate()
		{
			activated = true;
			Check();
		}

		void Check()
		{
			if (activated && consentHasUpdated)
			{
                var signupLinks = BackendAdapter.Instance.GetPlatformLinks ().GetSignupLinks ();
				// Links clicked inside the signup popup open in a WebViewPopup for that URL.
				signupLinks.OpenURL = s => PopupUtility.OpenPopup("WebViewPopup", new WebViewPopupVO() { Url = s });
				var viewObjet = GetViewObject (signupLinks);

				PopupUtility.OpenPopup("SignupPopup", viewObjet);
			}
		}

		static SignupPopupVO GetViewObject(SignupLinks signupLinks)
		{
			// The "GotoConsentDirectly" start trigger is passed to the popup along with the links.
			var viewObject = new SignupPopup.SignupPopupVO() 
			{
				platformLinks = signupLinks,
				startTrigger = "GotoConsentDirectly"
			};
			return viewObject;
		}
		#endregion //Activation
	}
}
