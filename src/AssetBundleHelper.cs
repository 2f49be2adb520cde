/*
 * Coroutine helpers that wrap Unity's asynchronous AssetBundle loading and pass results to
 * caller-supplied callbacks instead of returning them. LoadAssetBundle yields a bundle, which the
 * two asset loaders then read from. Each helper waits until its request reports done before
 * calling back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetBundleHelper
{
    /// <summary>
    /// Loads an asset bundle from the streaming assets folder, reusing an already loaded one unless a reload is forced
    /// </summary>
    /// <param name="assetBundleName">The asset bundle name.</param>
    /// <param name="assetBundleVariant">The asset bundle variant.</param>
    /// <param name="AssetBundleLoaded">Callback receiving the loaded bundle.</param>
    /// <param name="forceReload">Unload and reload an already loaded bundle.</param>
    public static IEnumerator LoadAssetBundle(string assetBundleName, string assetBundleVariant, Action<AssetBundle> AssetBundleLoaded, bool forceReload = false)
    {
        var hasVariant = !string.IsNullOrEmpty(assetBundleVariant);
        var assetbundleNameWithVariant = hasVariant ? assetBundleName + "." + assetBundleVariant : assetBundleName;
        var allBundles = AssetBundle.GetAllLoadedAssetBundles();
        // A loaded bundle matches if its name contains assetBundleName, with the variant ignored,
        // so a shorter name can match a longer bundle name; the first match wins.
        if (allBundles.Any(x => x.name.Contains(assetBundleName)))
        {
            var bundle = allBundles.First(x => x.name.Contains(assetBundleName));
            if (forceReload)
            {
                // Unload(true) also destroys objects loaded from the bundle; execution then falls
                // through and loads it again from disk.
                bundle.Unload(true);
            }
            else
            {
                AssetBundleLoaded(bundle);
                yield break;
            }
        }

        // Reads name.variant from StreamingAssets, or just name when the variant is null or empty.
        var request = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, assetbundleNameWithVariant));
        yield return new WaitUntil(() => request.isDone);
        if (request.assetBundle == null)
        {
            // The callback below still runs and receives null in this case.
            Debug.LogError("Asset bundle is null!");
        }

        var bundleManifest = request.assetBundle;
        AssetBundleLoaded(bundleManifest);
    }

    public static IEnumerator LoadAssetFromBundle(AssetBundle assetBundle, string item, Action<Object> loadedAsset)
    {
        var request = assetBundle.LoadAssetAsync<Object>(item);
        yield return new WaitUntil(() => request.isDone);
        loadedAsset(request.asset);
    }

    public static IEnumerator LoadAllAssetsOfType<T>(AssetBundle assetBundle, Action<T[]> loadedAllAssets)
        where T: Object
    {
        var request = assetBundle.LoadAllAssetsAsync<T>();
        yield return new WaitUntil(() => request.isDone);
        var data = new T[request.allAssets.Length];
        for (var i = 0; i < data.Length; i++)
        {
            // as yields null for an entry that is not a T instead of throwing.
            data[i] = request.allAssets[i] as T;
        }
        loadedAllAssets(data);
    }

}
