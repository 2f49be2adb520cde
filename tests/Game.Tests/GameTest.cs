using System.Linq;
using GameServerStandIn;
using MidaVel.Plugin.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>A test of the running game: the host's scene and prefab tables, and the server stand-in in-process.</summary>
    public abstract class GameTest : EngineTest
    {
        static RunningServer s_Server;
        protected static RunningServer Server => s_Server ??= GameServer.Start();

        protected GameTest()
        {
            HostTables.Apply();
            EngineSettings.ServerUrl = Server.Url;
            Facebook.Unity.FB.StandIn.Reset();
        }

        public override void Dispose()
        {
            base.Dispose();
            EngineSettings.ServerUrl = null;
        }

        protected static string ActiveScene => SceneManager.GetActiveScene().name;

        /// <summary>A player who has been through the login flow before, as saved on the device.</summary>
        protected static void SaveReturningPlayer()
        {
            PVStorage.SetString("PVPlugin.cache.player-1.0.0", "{\"userCompletedLoginFlow\":true,\"music\":true,\"sound\":true,\"childs\":[]}");
        }

        /// <summary>Starts the game as the host does and runs it until the world map is open.</summary>
        protected static void BootToWorldMap()
        {
            EngineLoop.Boot("Preload");
            EngineLoop.RunUntil(() => ActiveScene == "WorldMap" && !SceneManager.GetSceneByName("LoadScreen").IsValid(), 30f);
        }

        protected static T Find<T>(string name) where T : Component
            => Object.FindObjectsOfType<T>().First(c => c.name == name);
    }
}
