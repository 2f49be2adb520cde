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

        // Every popup prefab's root carries a canvas, its raycaster and the animation that shows and hides it.
        EngineSettings.PrefabParts["Popup"] = new[] { "Canvas", "GraphicRaycaster", "Animation" };

        // issue 9: the sign-up wizard, its step panels (nested in it by Resources/SignupPopup.json) and their parts.
        EngineSettings.Prefabs["SignupPopup"] = new[] { "SignupPopup", "DalmeniaBackend", "DalmeniaSignUpController" };
        EngineSettings.Prefabs["SignupNavigationButton"] = new[] { "PopupButton", "CanvasGroup" };
        EngineSettings.Prefabs["SignupPickerField"] = new[] { "UI_AnimateableInputField", "PopupButton" };
        EngineSettings.Prefabs["SignupIntro"] = new[] { "UI_SignupStepIntro" };
        EngineSettings.Prefabs["SignupFacebookOrEmail"] = new[] { "UI_SignupStepSignupFacebookOrEmail" };
        EngineSettings.Prefabs["SignupCreateUserEnterCredentials"] = new[] { "UI_SignupStepEnterCredentials", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupLoginUserEnterCredentials"] = new[] { "UI_SignupStepEnterCredentials", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupConnectingFacebook"] = new[] { "UI_SignupStepConnectingFacebook" };
        EngineSettings.Prefabs["SignupResetPassword"] = new[] { "UI_SignupStepResetPassword", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupResetPasswordVerifyCode"] = new[] { "UI_SignupStepResetPasswordVerifyCode", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupResetPasswordEnterPassword"] = new[] { "UI_SignupStepResetPasswordEnterPassword", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupResetPasswordComplete"] = new[] { "UI_SignupStepResetPasswordComplete" };
        EngineSettings.Prefabs["SignupDalmeniaConnect"] = new[] { "DalmeniaConnectSignUpStep" };
        EngineSettings.Prefabs["SignupCreateUserDetails"] = new[] { "UI_SignupStepCreateAccountDetails", "SlideKeyboardAnimator" };
        EngineSettings.Prefabs["SignupConsentMidavel"] = new[] { "UI_SignupStepConsent" };
        EngineSettings.Prefabs["SignupConsentPartners"] = new[] { "UI_SignupStepConsent" };
        EngineSettings.Prefabs["SignupCongratsComplete"] = new[] { "UI_SignupStepCongratsComplete" };
    }
}
