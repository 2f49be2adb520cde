/*
 * Loads typed JSON resources described by PVResourceData from three tiers: the server, a PVStorage
 * cache with a per-resource timestamp, and a bundled TextAsset under Resources. Every successful
 * server or bundled load rewrites the cache and stamps it with the current time, which is what
 * LoadResourceCo compares against the update interval. Parsing goes through MapJsonToType, which
 * returns null on bad JSON. Null is therefore the shared signal for "not available" at each tier
 * and triggers the next fallback.
 */
using System;
using System.Collections;
using System.Linq;
using MidaVel.Plugin.LitJson;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
    public static class ResourceHelper
    {
        public enum LoadType
        {
            Normal,
            DisregardCacheAge,
        }

        public delegate void ResourceLoadCallback(object data, bool loadedFromCache);

        /// <summary>
        /// A cached copy younger than PVSettings.CacheUpdateInterval is used; an older one, or any
        /// with DisregardCacheAge, is refreshed from the server, falling back to the cached and then
        /// the bundled copy. loadedFromCache is false only for the server's copy.
        /// </summary>
        public static IEnumerator LoadResourceCo(PVResourceData data, LoadType loadType, ResourceLoadCallback callback)
        {
            object fromServer = null;
            // A resource that was never cached has timestamp 0, so the difference is the whole
            // epoch time and the server is tried. Example: cached at 10000, now 12000, interval
            // 3600 gives 2000, so the cache is used without a request.
            if (loadType == LoadType.DisregardCacheAge || PVSettings.getTime() - ResourceTimestamp(data) >= PVSettings.CacheUpdateInterval)
            {
                yield return LoadResourceFromServerCo(data, o => fromServer = o);
            }
            // A null from the server, whether offline, failed or unparsable, falls back to
            // LoadLocalResource.
            if (fromServer != null) callback(fromServer, false);
            else callback(LoadLocalResource(data), true);
        }

        private static string ReadResourceFromPVStorage(PVResourceData resource)
        {
            try
            {
                string resStr = PVStorage.GetString(resource.GetLocalFileName(), null);

                // An empty cached file counts as missing.
                if (!string.IsNullOrEmpty(resStr)) return resStr;
                return null;
            }
            catch
            {
                return null;
            }
        }

        public static void SaveResourceToCache(PVResourceData data, string resData)
        {
            PVStorage.SetString(data.GetLocalFileName(), resData);
            // Stamping with the current time restarts the freshness window that LoadResourceCo
            // checks.
            PVStorage.SetInt(data.GetLocalTimestampFileName(), PVSettings.getTime());
        }

        internal static void DeleteResourceFromCache(PVResourceData data)
        {
            PVStorage.DeleteKey(data.GetLocalFileName());
            PVStorage.DeleteKey(data.GetLocalTimestampFileName());
        }

        private static int ResourceTimestamp(PVResourceData data)
        {
            return PVStorage.GetInt(data.GetLocalTimestampFileName(), 0);
        }


        public static object LoadResourceFromResources(PVResourceData data)
        {
            var textAsset = Resources.Load<TextAsset>(data.GetResourcePath());
            if (textAsset == null)
            {
                PVLog.LogError("LOAD FROM RESOURCES ERROR: " + data.Name);
                return null;
            }

            // Copying the bundled text into the cache also stamps it as fresh, so with
            // LoadType.Normal the next CacheUpdateInterval seconds skip the server.
            SaveResourceToCache(data, textAsset.text);
            PVLog.Log("LOADED FROM RESOURCES: " + data.Name);
            return MapJsonToType(data.Name, textAsset.text, data.ResourceType);
        }

        public static object LoadResourceFromCache(PVResourceData data)
        {
            string resData = ReadResourceFromPVStorage(data);

            if (resData == null)
            {
                PVLog.Log("CACHE NOT FOUND FOR : " + data.Name);
                return null;
            }

            PVLog.Log("LOADED FROM CACHE: " + data.Name);

            // Invalid cached JSON yields null here, which makes LoadLocalResource fall back to the
            // bundled copy and overwrite the cache.
            return MapJsonToType(data.Name, resData, data.ResourceType);
        }

        public static object LoadLocalResource(PVResourceData data)
        {
            object result = LoadResourceFromCache(data);
            
            if (result == null)
            {
                return LoadResourceFromResources(data);
            }
            
            return result;
        }

        public static IEnumerator LoadResourceFromServerCo(PVResourceData rd, Action<object> callback)
        {
            // With no network the callback still runs, with null, so the caller's fallback
            // proceeds.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PVLog.Log("NO NETWORK. LOADING FROM CACHE " + rd.Name);
                callback.Invoke(null);
                yield break;
            }
            
            string url = rd.GetServerUrl();
            
            yield return HttpHelpers.GetCo(url, (success, rc, data) =>
            {
                if (success)
                {
                    PVLog.Log("LOADED FROM NETWORK " + rd.Name);
                    var resParsed = MapJsonToType(rd.Name, data, rd.ResourceType);
                    // The raw response is cached even when parsing yielded null; a later local
                    // load then finds it invalid and restores the bundled copy.
                    SaveResourceToCache(rd, data);
                    callback.Invoke(resParsed);
                }
                else
                {
                    PVLog.Log("NETWORK ERROR. Cannot get from " + rd.GetServerUrl() + ". " + data);
                    callback.Invoke(null);
                }
            }, false);
        }

        private static object MapJsonToType(string name, string json, Type type)
        {
            try
            {
                // Surrounding whitespace is trimmed before LitJson maps the text onto the
                // requested type.
                return JsonMapper.ToObject(type, json.Trim());
            }
            catch (Exception e)
            {
                PVLog.LogError("Resource " + name + " contained invalid data.\n" + json + "\n\nException:\n" + e.Message);
                return null;
            }
        }
    }
}
