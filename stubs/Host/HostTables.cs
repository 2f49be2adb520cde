// Stand-in for the Unity project's scenes and prefabs (engine assets, not written): the root components of each scene
// the game loads, and the prefabs whose components differ from their names. The host and the tests apply it.
using System.Collections.Generic;
using UnityEngine;

public static class HostTables
{
    public static void Apply()
    {
        EngineSettings.Scenes.Clear();
        EngineSettings.Prefabs.Clear();
        EngineSettings.PrefabParts.Clear();

        EngineSettings.Scenes["Preload"] = new List<string>
        {
            "MainApplication", "BackendAdapter", "PreloaderDradeto", "SoundManager SoundPool", "FacebookInit", "EventSystem",
        };
        EngineSettings.Scenes["LoadScreen"] = new List<string> { "Camera", "LoadingBar" };
        EngineSettings.Scenes["LoginScene"] = new List<string> { "Camera" };
        EngineSettings.Scenes["WorldMap"] = new List<string> { "Camera" };
        EngineSettings.Scenes["WorldMap"].Add("InputManager"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("ParallaxController WorldMapButtons"); // issue 12: the map's layers and game buttons
        EngineSettings.Scenes["WorldMap"].Add("WorldMapController"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("Widget"); // issue 12: the buns widget
        EngineSettings.Scenes["WorldMap"].Add("SettingsWidget"); // issue 12 (issue 8 may add it too: keep one)
        EngineSettings.Scenes["WorldMap"].Add("DradetoWidgetBehaviour DradetoHintDispatcher"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("WorldmapIntroVideoButton"); // issue 12

        // Every popup prefab's root carries a canvas, its raycaster and the animation that shows and hides it.
        EngineSettings.PrefabParts["Popup"] = new[] { "Canvas", "GraphicRaycaster", "Animation" };
    }
}
