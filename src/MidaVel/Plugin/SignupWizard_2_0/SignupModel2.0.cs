/*
 * Tracks a user's acceptance of legal packages as Consent records. ConsentModel keeps two records,
 * built by Clear from the configured application and package ids. RetrieveUserConsent merges the
 * server's consent flags into them, matched by package id. AcceptConsent updates the matching
 * local record, then posts it and reports the outcome as an ErrorCode.
 */
using System;
using System.Linq;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	[Serializable]
	public class Consent
	{
		public int application_id;
		public int legal_package_id;  
		/// <summary>
		/// Only the value 1 means accepted here; any other value counts as not accepted.
		/// </summary>
		public int terms_conditions ; 
		public int consent_form ; 

		public Consent(int applicationId, int packageId, int terms, int consent)
		{
			application_id   = applicationId;
			legal_package_id    = packageId;
			terms_conditions = terms;
			consent_form     = consent;
		}

		public Consent()
		{

		}

		public bool IsAllAccepted() {
			// For example, terms 1 and consent 0 gives false.
			return terms_conditions == 1 && consent_form == 1;
		}

		/// <summary>
		/// Copies just the two flags, so the record keeps its own application and package ids.
		/// </summary>
		public void SetConsent(Consent permission) {
			terms_conditions = permission.terms_conditions;
			consent_form     = permission.consent_form;
		}

	}

	public class ConsentModel
	{
		/// <summary>
		/// Always two entries after Clear runs in the constructor.
		/// </summary>
		Consent[] _permissions;

		public ConsentModel()
		{
			Clear();
		}

		public Consent MidaVelPermission
		{
			get
			{
				return _permissions[0];
			}
		}
		public Consent PartnerPermission
		{
			get
			{
				return _permissions[1];
			}
		}

		internal void Clear() {
			// Index 0 backs MidaVelPermission and index 1 backs PartnerPermission, so the order
			// of LegalPackageIDs decides that mapping.
			_permissions = new Consent[]{
				new Consent(Backend.PVSettings.Instance.ApplicationID, Backend.PVSettings.LegalPackageIDs[0] ,0, 0),
				new Consent(Backend.PVSettings.Instance.ApplicationID, Backend.PVSettings.LegalPackageIDs[1] ,0, 0)
			};
		}

		internal bool AllAccepted()
		{
			// True only when every entry has both flags set to 1.
			return _permissions.All(o => o.IsAllAccepted());
		}

		internal void RetrieveUserConsent(IIdentity backend, Action<ErrorCode> callback)
		{
			backend.DoesAnyTermsNeedConsent((success, needConsent, allConsents) => {

				if (success)
				{
					foreach (var c in allConsents)
						{
							//find matching permission based on id to allow
							//for changes in order
							Consent target = _permissions.FirstOrDefault(o => o.legal_package_id == c.legal_package_id);

                            // A package with no local entry is logged and skipped, and the
                            // callback still receives NONE.
                            if (target == null)
							{
								UnityEngine.Debug.LogError("our app does not support this consent. Signup flow needs to be updated to deal with variable consents model: Package id: " + c.legal_package_id);
								continue;
							}

							target.SetConsent(c);
						}

					callback(ErrorCode.NONE);
				}
				else
				{
					callback(ErrorCode.ErrorGetUserConsent);
				}
			});
		}

		/// <summary>
		/// Single throws before any backend call unless exactly one entry matches. The local flags
		/// stay set even if the post fails.
		/// </summary>
		internal void AcceptConsent(IIdentity backend, Consent permission, Action<ErrorCode> callback)
		{
			//update locally first
			_permissions.Single(p => p.legal_package_id == permission.legal_package_id).SetConsent(permission);

			//post update
			backend.GiveConsent(permission, (success) => {
				if (success)
				{
					callback(ErrorCode.NONE);
				}
				else
				{
					callback(ErrorCode.ErrorAcceptConsent);
				}
			});
		}
	}
}
