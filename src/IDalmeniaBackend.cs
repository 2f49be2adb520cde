/*
 * Declares a callback-based contract for checking whether a Dalmenia user exists and fetching one.
 */
using MidaVel.Plugin.SignupWizard_2_0;
using UnityEngine;


public interface IDalmeniaBackend
{
	void HasDalmeniaUser(string mail, System.Action<bool, long> callback);
	void GetDalmeniaUser(System.Action<bool, UserProfile> callback);


}
