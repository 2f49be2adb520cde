/*
 * Loads a list of AssetDependency components one after another when the object wakes. It then
 * polls each frame until all are ready, and notifies them once if its scene is the active one.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetDependencies : MonoBehaviour
{
	[SerializeField] private AssetDependency[] dependencies;
	private bool initialized = false;

	void Awake()
	{
		StartCoroutine(LoadDependencies());
	}
	
	public IEnumerator LoadDependencies()
	{
		foreach (var dependency in dependencies)
		{
			yield return dependency.Load();
		}
	}

	public void UnloadDependencies()
	{
		// Unloads every loaded bundle in the process, including loaded objects, not only those of
		// these dependencies.
		AssetBundle.UnloadAllAssetBundles(true);
	}

	public bool IsReady()
	{
		return dependencies.All(dependency => dependency.IsReady());
	}

	void Update ()
	{
		if (initialized)
			return;
		if (IsReady())
		{
			if (gameObject.scene == SceneManager.GetActiveScene())
			{
				OnSceneActive();
			}
			 
			// Set even when the scene is not active, so Update never calls OnSceneActive later.
			initialized = true;
		}
	}

	public void OnSceneActive()
	{
		foreach (var dependency in dependencies)
		{
			dependency.OnSceneIsActive();
		}
	}
}
