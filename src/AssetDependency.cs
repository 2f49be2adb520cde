/*
 * Base for components that need an asset bundle. Load fetches the bundle through
 * AssetBundleHelper, lets the subclass read from it in OnAssetBundleLoaded, and then marks the
 * dependency ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AssetDependency : MonoBehaviour
{
	[Header("Asset Bundle Dependency")]
	public bool forceReload;
	public string assetBundleName;
	public string assetBundleVariant;
	private bool isReady;
	
	public AssetBundle assetBundle;

	public abstract IEnumerator OnAssetBundleLoaded();

	public abstract void OnSceneIsActive();

	public IEnumerator Load()
	{
		// In the editor, a bundle already assigned in the inspector is used as is and no file is
		// loaded.
		if (Application.isEditor && assetBundle != null)
		{
			yield return OnAssetBundleLoaded();
			isReady = true;
		}
		else
		{
			yield return LoadAsset(GetAssetbundleName(), GetAssetbundleVariant());
			yield return OnAssetBundleLoaded();
			isReady = true;
		}
	}

	/// <summary>
	/// Virtual so subclasses can supply the bundle name or variant instead of the serialized
	/// fields.
	/// </summary>
	public virtual string GetAssetbundleName()
	{
		return assetBundleName;
	}

	public virtual string GetAssetbundleVariant()
	{
		return assetBundleVariant;
	}

	public bool IsReady()
	{
		// With an assigned bundle in the editor, this reports ready even before
		// OnAssetBundleLoaded has finished.
		if (Application.isEditor && assetBundle != null)
			return true;
		return isReady;
	}

	private IEnumerator LoadAsset(string assetBundleName, string assetBundleVariant = "")
	{
		yield return AssetBundleHelper.LoadAssetBundle(assetBundleName,
			assetBundleVariant, a =>
			{
				assetBundle = a;
			}, forceReload);
	}
}
