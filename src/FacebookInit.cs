/*
 * Starts the Facebook SDK once and keeps this object across scene loads; after init it records an
 * app activation, and the hide callback pauses game time while the SDK's UI covers the game.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using MidaVel.Plugin.Backend;

public class FacebookInit : MonoBehaviour
{
	public class NotificationIds
	{
		public const string FacebookLoginSuccess = "FacebookLoginSuccess";
	}
	
    private void Awake() {
        if (!FB.IsInitialized) {
            FB.Init(InitCallback, OnHideUnity, null);

        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();

			Debug.Log("FACEBOOK already initialized");
        }
		DontDestroyOnLoad (this.gameObject);
    }


	void InitCallback ()
	{
		if (FB.IsInitialized) { 
			
			FB.ActivateApp ();

			if (FB.IsLoggedIn)
			{
				// Dispatched with no payload when a user session already exists at startup.
				Notifications.Instance.Dispatch(NotificationIds.FacebookLoginSuccess, null);
			}
			
		} else { 
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}



}
