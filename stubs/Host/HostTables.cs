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
            "MainApplication", "BackendAdapter", "PreloaderDradeto", "SoundManager", "FacebookInit", "EventSystem",
        };
        EngineSettings.Scenes["LoadScreen"] = new List<string> { "Camera", "LoadingBar" };
        EngineSettings.Scenes["LoginScene"] = new List<string> { "Camera" };
        EngineSettings.Scenes["WorldMap"] = new List<string> { "Camera" };

        // issue 14: the parent area's panels sit in the popup's prefab
        EngineSettings.Prefabs["ParentAreaPopup"] = new[] { "ParentAreaPopup", "SupportArea" };
        // issue 14: the weekly code board checks the code it sends
        EngineSettings.Prefabs["BilkajagtenPopup"] = new[] { "BilkajagtenPopup", "BilkajagtenCodeController" };

        // Every popup prefab's root carries a canvas, its raycaster and the animation that shows and hides it.
        EngineSettings.PrefabParts["Popup"] = new[] { "Canvas", "GraphicRaycaster", "Animation" };
    }
}
