/*
 * Describes one JSON resource and derives from it the storage keys, the bundled Resources path and
 * the server URL that ResourceHelper uses to load and cache it. Name and Version together identify
 * the resource, so each version gets its own cache and timestamp entries.
 */
using System;

namespace MidaVel.Plugin.Backend
{
    public class PVResourceData
    {
        public readonly string Name;
        public readonly string ServerBaseUrl;
        public readonly string Version;
        public readonly Type ResourceType;
        public readonly bool OnlyLoadIfGoodToken;

        public PVResourceData(JalveRa.ResourceVersion v, string serverBaseUrl, bool onlyLoadIfGoodToken = false) :
            this(v.Name, serverBaseUrl, v.ResourceType, onlyLoadIfGoodToken, v.Version)
        {
        }

        public PVResourceData(string name, string serverBaseUrl, Type resourceType, bool onlyLoadIfGoodToken,
            string version = "")
        {
            Name = name;
            ServerBaseUrl = serverBaseUrl;
            Version = version;
            OnlyLoadIfGoodToken = onlyLoadIfGoodToken;
            ResourceType = resourceType;
        }

        public string GetLocalFileName()
        {
            if (string.IsNullOrEmpty(Version)) return "PVPlugin.cache." + Name;
            // For Name "shop" and Version "3" this gives "PVPlugin.cache.shop-3"; the timestamp
            // key below follows the same pattern.
            return "PVPlugin.cache." + Name + "-" + Version;
        }

        public string GetLocalTimestampFileName()
        {
            if (string.IsNullOrEmpty(Version)) return "PVPlugin.timestamp." + Name;
            return "PVPlugin.timestamp." + Name + "-" + Version;
        }


        public string GetResourcePath()
        {
            return String.Format("JSON/{0}/{1}", Version, Name);
        }

        public string GetServerUrl()
        {
            // Placeholder {2} is Version and {1} is Name, so the example above gives
            // "<ServerBaseUrl>/3/shop.json".
            return string.Format("{0}/{2}/{1}.json", ServerBaseUrl, Name, Version);
        }
    }
}
