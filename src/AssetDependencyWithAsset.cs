/*
 * Loads one asset by name from the dependency's bundle into asset; the cast throws if the loaded
 * object is not a T.
 */
using System.Collections;
using UnityEngine;

public class AssetDependencyWithAsset<T> : AssetDependency
	where T : UnityEngine.Object
{
	public string assetIdentifier;
	public T asset;

	public override IEnumerator OnAssetBundleLoaded()
	{
		yield return AssetBundleHelper.LoadAssetFromBundle(assetBundle, assetIdentifier, o =>
		{
			asset = (T)o;
		});
	}

	public override void OnSceneIsActive()
	{
		
	}
}
