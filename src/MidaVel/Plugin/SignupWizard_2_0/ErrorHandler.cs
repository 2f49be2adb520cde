using System;
using I2.Loc;

namespace MidaVel.Plugin.SignupWizard_2_0
{
	/// <summary>
	/// Turns an error code into the message the open step shows: the wizard's term named after the
	/// code, in the current language.
	/// </summary>
	public class ErrorHandler
	{
		private readonly Action<ErrorCode, string> onError;

		public ErrorHandler(Action<ErrorCode, string> onError)
		{
			this.onError = onError;
		}

		public void OnError(ErrorCode errorCode)
		{
			onError(errorCode, LocalizationManager.GetTranslation(errorCode.ToString()));
		}
	}
}
