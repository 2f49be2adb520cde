/*
 * Keeps one persistent application object that waits for the backend to report it is ready, then
 * marks the application loaded, dispatches the ready notification and runs callbacks queued
 * through OnApplicationLoaded. Awake also records in PVStorage whether this is the first launch.
 */
using System;
using MidaVel.Plugin;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MidaVel.Plugin.Backend;
using UnityEngine;


public class MainApplication : MonoBehaviour
{
	static readonly HashSet<Action> listeners = new HashSet<Action>();
	static bool loaded = false;

	public static MainApplication App { get; private set; }
	public bool IS_FIRST_TIME_LOAD { get; private set; }

	private const int FRAME_RATE = 60;

	public static bool IsEditor 
	{
		get { return Application.platform == RuntimePlatform.OSXEditor || 
                     Application.platform == RuntimePlatform.WindowsEditor ||
				     Application.platform == RuntimePlatform.LinuxEditor; }
	}
    
	void Awake()
	{
		App = this;
		DontDestroyOnLoad(this);

		Application.targetFrameRate = FRAME_RATE;

		// The stored value defaults to 1 and is set to 2 right after, so the first launch reads 1
		// (true) and every later launch reads 2 (false).
		IS_FIRST_TIME_LOAD = PVStorage.GetInt( "FIRST_TIME_BOOT" , /*default*/ 1 ) == 1;
		if ( IS_FIRST_TIME_LOAD ) {
			PVStorage.SetInt( "FIRST_TIME_BOOT" , 2 );
		}
		
	}

	// Start is called before the first frame update
	IEnumerator Start()
	{
		bool backendInitialized = false;
		#region start backend
		
		Notifications.Instance.Register("BackendInitialized", payload =>
		{
			backendInitialized = true;
			return;
		});
		
		while (!backendInitialized)
		{
			yield return 0;
		}
		#endregion

		List<object> controllers = new List<object> { new IAPMediator(new IAPProductData()) };

		while (controllers.Any(o => o == null))
		{
			yield return null;
		}

		loaded = true;
		Notifications.Instance.Dispatch("all controllers loaded");

		// dispatch events for registered listeners after application init
		HashSet<Action> tmpListeners = new HashSet<Action>(listeners);
		listeners.Clear();
		foreach (var action in tmpListeners)
		{
			action.Invoke();
		}
	}

	public static void OnApplicationLoaded( Action action )
	{
		if ( loaded ) {
			action.Invoke();
		}
		listeners.Add( action );
	}
}
