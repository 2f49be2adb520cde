using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaVel.Plugin.Backend
{
    /// <summary>
    /// What the backend loads for this game version: the player resource, the other resources, and
    /// the assemblies that hold the game's logic events.
    /// </summary>
    public class GameVersionData
    {
        public readonly string Id;
        public readonly string Version;
        public readonly PVResourceData Player;
        public readonly List<PVResourceData> Resources;
        public readonly Assembly[] Assemblies;

        public GameVersionData(string id, string version, PVResourceData player, IEnumerable<PVResourceData> resources, Assembly[] assemblies)
        {
            Id = id;
            Version = version;
            Player = player;
            Resources = resources.ToList();
            Assemblies = assemblies;
        }
    }
}
