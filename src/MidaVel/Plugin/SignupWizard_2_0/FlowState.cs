using System;
using MidaVel.GameTemplate.GenericStateMachine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	/// <summary>
	/// Names a step of the sign-up flow: the panel that shows it and the animator state that enters
	/// it carry the same FlowState. Equal when the names are equal, and comparable with a name.
	/// </summary>
	[Serializable]
	public class FlowState : StateId
	{
		public const string Exit = "Exit";
		public const string Intro = "Intro";
		public const string CreateUserEnterCredentials = "CreateUserEnterCredentials";
		public const string CreateUserDetails = "CreateUserDetails";
		public const string ConsentMidavel = "ConsentMidavel";
		public const string ConsentPartners = "ConsentPartners";

		public FlowState() {}

		public FlowState(string id) : base(id) {}

		public static FlowState Get(string id)
		{
			return new FlowState(id);
		}
	}
}
