/*
 * String keys for input-field validation errors; each constant's value equals its name.
 */
using UnityEngine;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	public static class InputFieldErrorMessages
	{

		public const string NotAnEmail = "NotAnEmail";
		public const string EmailAlreadyTaken = "EmailAlreadyTaken";
		public const string EmailNotExists = "EmailNotExists";


	}
}
