using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public static class NotificationIds
	{
		//Notifications that are distributed through the state machine by calling members of the state
		public static class SignupFlow
		{

			/// <summary>
			/// These strings identify notifications, so changing them breaks matching.
			/// </summary>
			public const string CloseSignup = "signup was CloseSignup";

			public const string DidCloseSignup = "signup was DidCloseSignup";

			public const string OpenSignup = "signup was OpenSignup";
			public const string DidOpenSignup = "signup was DidOpenSignup";
		}



	}
}
