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
        EngineSettings.PrefabLinks.Clear();

        EngineSettings.Scenes["Preload"] = new List<string>
        {
            "MainApplication", "BackendAdapter", "PreloaderDradeto", "SoundManager SoundPool", "FacebookInit", "EventSystem",
        };
        EngineSettings.Scenes["Preload"].Add("MiniGameController"); // issue 10
        EngineSettings.Scenes["Preload"].Add("BunGenerator"); // issue 10
        EngineSettings.Scenes["Preload"].Add("KeyGenerator"); // issue 10
        EngineSettings.Scenes["Preload"].Add("ComicPreloader"); // issue 10: caches the comic sheet for the bookcase
        EngineSettings.Scenes["LoadScreen"] = new List<string> { "Camera", "LoadingBar" };
        EngineSettings.Scenes["LoginScene"] = new List<string> { "Camera" };
        EngineSettings.Scenes["WorldMap"] = new List<string> { "Camera" };
        EngineSettings.Scenes["MemoryGame"] = new List<string> { "Camera", "InputManager", "MemoryGameController", "BackButton" }; // issue 10
        EngineSettings.Scenes["CakeGame"] = new List<string> { "Camera", "InputManager", "CakeGameController", "BackButton" }; // issue 10
        EngineSettings.Scenes["DinnerMusicGame"] = new List<string> { "Camera", "InputManager", "DinnerGameController", "DinnerMusicRecorder", "BackButton" }; // issue 10
        EngineSettings.Scenes["ComicGame"] = new List<string> { "Camera", "InputManager", "ComicGameController", "BackButton" }; // issue 10
        EngineSettings.Scenes["TurtleGame"] = new List<string> { "Camera", "TurtleGameController", "TurtleController", "BackButton" }; // issue 10
        EngineSettings.Scenes["TurtleGame"].Add("TurtleGroundSpawner"); // the ground tiles under the turtle (its camera: Scenes/TurtleGame/Camera.json)
        EngineSettings.Scenes["SafeGame"] = new List<string> { "Camera", "SafeGameController" }; // issue 10

        EngineSettings.Prefabs["IAPPurchaseSuccessPopup"] = new[] { "IAPPurchaseSuccessPopup", "IAPSprites" }; // issue 13: the pack's large image
        EngineSettings.Scenes["WorldMap"].Add("SettingsWidget"); // issue 8: the settings widget opens SettingsPopup

        // issue 8: popup prefabs named apart from the class that their callers' view objects fit
        EngineSettings.Prefabs["DradetoZendeskPopup"] = new[] { "ZendeskPopup" }; // ZenDeskVO
        EngineSettings.Prefabs["DradetoCreditsPopup"] = new[] { "CreditsPopup" };
        EngineSettings.Prefabs["ComicNoInternetPopup"] = new[] { "NoInternetPopup" };
        // issue 8: the captcha's answer label is the text its input field shows
        EngineSettings.PrefabLinks["ParentCaptchaPopup"] = new[] { "inputField/field.m_TextComponent = inputAnswerLabel" };

        // issue 14: popups that take no view object and show only art and a close button
        EngineSettings.Prefabs["BarcodePopup"] = new[] { "Popup" };
        EngineSettings.Prefabs["BilkajagtenAlreadyGuessedPopup"] = new[] { "Popup" };
        EngineSettings.Scenes["WorldMap"].Add("VoucherPointsWidget"); // issue 14: the voucher points, or the sign-up when logged out
        EngineSettings.Scenes["WorldMap"].Add("BilkajagtenWidget"); // issue 14: the weekly code contest
        EngineSettings.Scenes["WorldMap"].Add("InputManager"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("ParallaxController WorldMapButtons"); // issue 12: the map's layers and game buttons
        EngineSettings.Scenes["WorldMap"].Add("WorldMapController"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("Widget"); // issue 12: the buns widget
        EngineSettings.Scenes["WorldMap"].Add("DradetoWidgetBehaviour DradetoHintDispatcher"); // issue 12
        EngineSettings.Scenes["WorldMap"].Add("WorldmapIntroVideoButton"); // issue 12

        EngineSettings.Scenes["CakeGame"].Add("CakeCameraButton"); // photographs the cake into the gallery

        // issue 11: the tower game (its objects' values: Scenes/TowerBuildingGame/*.json) and its prefabs
        EngineSettings.Scenes["TowerBuildingGame"] = new List<string> { "Camera TowerMoveCamera", "InputManager", "DecorationController", "TowerBase",
            "TowerBuildingGameController", "MiniGameScoreWidget", "TowerBuildingHighscorePlacer", "PostGameTowerAdmiration", "BlockTransporterGraphics",
            "LilliesLift", "BackButton" };
        EngineSettings.Prefabs["FallingBlock"] = new[] { "SpriteRenderer", "Rigidbody2D" }; // issue 11
        EngineSettings.Prefabs["PlacementParticles"] = new[] { "ParticleSystem" }; // issue 11
        EngineSettings.Prefabs["PerfectHitParticles"] = new[] { "ParticleSystem" }; // issue 11
        foreach (var element in new[] { "DefaultWindow", "WoodWindow", "CastleWindow", "PinkWindow", "Flag", "Plant" })
            EngineSettings.Prefabs[element] = new[] { "Element" }; // issue 11: tower decorations

        // issue 11: the trash game (its objects' values: Scenes/TrashGame/*.json), its items and bins
        EngineSettings.Scenes["TrashGame"] = new List<string> { "Camera", "InputManager", "TrashGameController", "TrashItemKillCollider",
            "MiniGameScoreWidget", "TrashBatteryWidget", "BackButton" };
        foreach (var item in new[] { "Banana", "Phone", "Can", "Bottle", "Battery" })
            EngineSettings.Prefabs[item] = new[] { "TrashItem" }; // issue 11: trash items
        foreach (var bin in new[] { "BioBin", "ElectronicBin", "MetalBin", "PlasticBin" })
            EngineSettings.Prefabs[bin] = new[] { "TrashItemReceiver" }; // issue 11: bins
        EngineSettings.Prefabs["ToxicBin"] = new[] { "ChemistryTrashReceiver" }; // issue 11

        // Every popup prefab's root carries a canvas, its raycaster and the animation that shows and hides it.
        EngineSettings.PrefabParts["Popup"] = new[] { "Canvas", "GraphicRaycaster", "Animation" };
    }
}
