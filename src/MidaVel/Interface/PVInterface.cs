using UnityEngine;

namespace MidaVel.Interface
{
	/// <summary>
	/// NONE is zero so an unset value reads as no authentication.
	/// </summary>
	public enum AuthenticationMethod
	{
		NONE = 0,
		NewUser,
		ExistingUser,
		LoginAtStart,
		LoginAborted,
	}

	public interface IPVInterface
	{
		/// <summary>
		/// Get an object which is bound in the DIContainer based on its identifier.
		/// </summary>
		/// <param name="objectId"></param>
		object GetObject(string objectId);

		/// <summary>
		/// The callback reports whether logout succeeded.
		/// </summary>
		void Logout(System.Action<bool> Callback);

	}



}
