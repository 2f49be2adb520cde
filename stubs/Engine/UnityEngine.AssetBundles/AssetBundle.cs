// Stand-in for the Unity engine's asset bundles (UnityEngine, AssetBundleModule): no bundle can be read, so a bundle
// loads as null (as from a file that isn't there) and none is ever loaded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => new AssetBundle[0];

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            request.Complete();
            return request;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }

        public void Unload(bool unloadAllLoadedObjects) { }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => Done(new Object[0]);
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object => Done(new Object[0]);

        static AssetBundleRequest Done(Object[] assets)
        {
            var request = new AssetBundleRequest { allAssets = assets };
            request.Complete();
            return request;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle => null;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.Length > 0 ? allAssets[0] : null;
        public Object[] allAssets { get; internal set; }
    }
}
