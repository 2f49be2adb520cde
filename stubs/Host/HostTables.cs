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
        EngineSettings.Scenes["Preload"].Add("MiniGameController");
        EngineSettings.Scenes["Preload"].Add("BunGenerator");
        EngineSettings.Scenes["Preload"].Add("KeyGenerator");
        EngineSettings.Scenes["Preload"].Add("ComicPreloader"); // caches the comic sheet for the bookcase
        EngineSettings.Scenes["LoadScreen"] = new List<string> { "Camera", "LoadingBar" };
        EngineSettings.Scenes["LoginScene"] = new List<string> { "Camera" };
        EngineSettings.Scenes["WorldMap"] = new List<string> { "Camera" };
        EngineSettings.Scenes["MemoryGame"] = new List<string> { "Camera", "InputManager", "MemoryGameController", "BackButton" };
        EngineSettings.Scenes["CakeGame"] = new List<string> { "Camera", "InputManager", "CakeGameController", "BackButton" };
        EngineSettings.Scenes["DinnerMusicGame"] = new List<string> { "Camera", "InputManager", "DinnerGameController", "DinnerMusicRecorder", "BackButton" };
        EngineSettings.Scenes["ComicGame"] = new List<string> { "Camera", "InputManager", "ComicGameController", "BackButton" };
        EngineSettings.Scenes["TurtleGame"] = new List<string> { "Camera", "TurtleGameController", "TurtleController", "BackButton" };
        EngineSettings.Scenes["TurtleGame"].Add("TurtleGroundSpawner"); // the ground tiles under the turtle (its camera: Scenes/TurtleGame/Camera.json)
        EngineSettings.Scenes["SafeGame"] = new List<string> { "Camera", "SafeGameController" };

        EngineSettings.Prefabs["IAPPurchaseSuccessPopup"] = new[] { "IAPPurchaseSuccessPopup", "IAPSprites" }; // the pack's large image
        EngineSettings.Scenes["WorldMap"].Add("SettingsWidget"); // the settings widget opens SettingsPopup

        // Popup prefabs named apart from the class that their callers' view objects fit
        EngineSettings.Prefabs["DradetoZendeskPopup"] = new[] { "ZendeskPopup" }; // ZenDeskVO
        EngineSettings.Prefabs["DradetoCreditsPopup"] = new[] { "CreditsPopup" };
        EngineSettings.Prefabs["ComicNoInternetPopup"] = new[] { "NoInternetPopup" };
        // The captcha's answer label is the text its input field shows
        EngineSettings.PrefabLinks["ParentCaptchaPopup"] = new[] { "inputField/field.m_TextComponent = inputAnswerLabel" };

        // Popups that take no view object and show only art and a close button
        EngineSettings.Prefabs["BarcodePopup"] = new[] { "Popup" };
        EngineSettings.Prefabs["BilkajagtenAlreadyGuessedPopup"] = new[] { "Popup" };
        EngineSettings.Scenes["WorldMap"].Add("VoucherPointsWidget"); // the voucher points, or the sign-up when logged out
        EngineSettings.Scenes["WorldMap"].Add("BilkajagtenWidget"); // the weekly code contest
        EngineSettings.Scenes["WorldMap"].Add("InputManager");
        EngineSettings.Scenes["WorldMap"].Add("ParallaxController WorldMapButtons"); // the map's layers and game buttons
        EngineSettings.Scenes["WorldMap"].Add("WorldMapController");
        EngineSettings.Scenes["WorldMap"].Add("Widget"); // the buns widget
        EngineSettings.Scenes["WorldMap"].Add("DradetoWidgetBehaviour DradetoHintDispatcher");
        EngineSettings.Scenes["WorldMap"].Add("WorldmapIntroVideoButton");

        EngineSettings.Scenes["CakeGame"].Add("CakeCameraButton"); // photographs the cake into the gallery

        // The tower game (its objects' values: Scenes/TowerBuildingGame/*.json) and its prefabs
        EngineSettings.Scenes["TowerBuildingGame"] = new List<string> { "Camera TowerMoveCamera", "InputManager", "DecorationController", "TowerBase",
            "TowerBuildingGameController", "MiniGameScoreWidget", "TowerBuildingHighscorePlacer", "PostGameTowerAdmiration", "BlockTransporterGraphics",
            "LilliesLift", "BackButton" };
        EngineSettings.Prefabs["FallingBlock"] = new[] { "SpriteRenderer", "Rigidbody2D" };
        EngineSettings.Prefabs["PlacementParticles"] = new[] { "ParticleSystem" };
        EngineSettings.Prefabs["PerfectHitParticles"] = new[] { "ParticleSystem" };
        foreach (var element in new[] { "DefaultWindow", "WoodWindow", "CastleWindow", "PinkWindow", "Flag", "Plant" })
            EngineSettings.Prefabs[element] = new[] { "Element" }; // tower decorations

        // The trash game (its objects' values: Scenes/TrashGame/*.json), its items and bins
        EngineSettings.Scenes["TrashGame"] = new List<string> { "Camera", "InputManager", "TrashGameController", "TrashItemKillCollider",
            "MiniGameScoreWidget", "TrashBatteryWidget", "BackButton" };
        foreach (var item in new[] { "Banana", "Phone", "Can", "Bottle", "Battery" })
            EngineSettings.Prefabs[item] = new[] { "TrashItem" }; // trash items
        foreach (var bin in new[] { "BioBin", "ElectronicBin", "MetalBin", "PlasticBin" })
            EngineSettings.Prefabs[bin] = new[] { "TrashItemReceiver" }; // bins
        EngineSettings.Prefabs["ToxicBin"] = new[] { "ChemistryTrashReceiver" };

        // The buns counter in every mini game (its controller, shop and rewards send it the balance), the shop button in
        // the games whose shop is the common IngameShopPopup, and the safe's way out.
        foreach (var game in new[] { "MemoryGame", "CakeGame", "DinnerMusicGame", "ComicGame", "TurtleGame", "SafeGame", "TowerBuildingGame", "TrashGame" })
            EngineSettings.Scenes[game].Add("Widget");
        foreach (var game in new[] { "MemoryGame", "CakeGame", "DinnerMusicGame", "TowerBuildingGame", "TrashGame" })
            EngineSettings.Scenes[game].Add("InGameShopWidget");
        EngineSettings.Scenes["SafeGame"].Add("BackButton");

        // Every popup prefab's root carries a canvas, its raycaster and the animation that shows and hides it.
        EngineSettings.PrefabParts["Popup"] = new[] { "Canvas", "GraphicRaycaster", "Animation" };
    }
}
