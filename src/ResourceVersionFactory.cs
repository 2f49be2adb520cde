/*
 * Declares named, versioned resources and the types they map to: "player" maps to Player, and
 * three others map to GameSettings, PlatformLinks and IAPContentRewards. All are at version 1.0.0.
 */
using System.Collections.Generic;
using JalveRa;

public class ResourceVersionFactory : IResourceVersionFactory
{
    public ResourceVersion GetPlayerResourceVersion()
    {
        return new ResourceVersion
        {
            Name = "player",
            Version = "1.0.0",
            ResourceType = typeof(Player)
        };
    }

    /// <summary>
    /// This is an iterator, so the three descriptors are built anew on each enumeration.
    /// </summary>
    public IEnumerable<ResourceVersion> GetResourceVersions()
    {
        yield return new ResourceVersion
        {
            Name = "gameSettings",
            Version = "1.0.0",
            ResourceType = typeof(GameSettings)
        };

        yield return new ResourceVersion
        {
            Name = "links",
            Version = "1.0.0",
            ResourceType = typeof(PlatformLinks)
        };

        yield return new ResourceVersion
        {
            Name = "iapContentRewards",
            Version = "1.0.0",
            ResourceType = typeof(RalneLia.IAP.IAPContentRewards)
        };
    }

    public IEnumerable<JalveRa.Interfaces.IGameTimer> GetGameTimers()
    {
        // The yield break makes this an empty sequence, so no game timers are declared.
        yield break;
    }
}
