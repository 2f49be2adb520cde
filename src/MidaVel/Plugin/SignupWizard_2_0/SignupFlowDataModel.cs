using I2.Loc;
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	/// <summary>
	/// The sign-up flow's settings asset: its animator graph, step count, Facebook permissions,
	/// language source and extra step panels. Links are handed in by whoever opens the popup.
	/// </summary>
	public class SignupFlowDataModel : ScriptableObject
	{
		/// <summary>
		/// Resources.Load finds the asset only at this path inside a Resources folder.
		/// </summary>
		private const string FILE_NAME = "SignupFlowDataModel";

		public SignupLinks Links;
		public int numberOfSteps;
		/// <summary>
		/// A popup prefab whose cachedPanels are added to the wizard's own.
		/// </summary>
		public SignupPopup customSignupSteps;
		public RuntimeAnimatorController stateMachineController;
		public string[] facebookPermissions;
		public LanguageSource languageSource;

		public static SignupFlowDataModel LoadAsset()
		{
			var result = Resources.Load<SignupFlowDataModel>(FILE_NAME);
			return result;
		}
	}
}
