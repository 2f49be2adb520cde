/*
 * Declares a source of resource version descriptors and game timers; ResourceVersion pairs a name
 * and version string with a runtime Type.
 */
using System;
using System.Collections.Generic;
using JalveRa.Interfaces;

namespace JalveRa
{
    public interface IResourceVersionFactory
    {
        ResourceVersion GetPlayerResourceVersion();

        IEnumerable<ResourceVersion> GetResourceVersions();

        IEnumerable<IGameTimer> GetGameTimers();
    }

    public struct ResourceVersion
    {
        public string Name;
        public string Version;
        public Type ResourceType;
    }
}
