/*
 * Startup hook: Awake registers for application load, device token failure and the update check. A
 * forced update or a token failure opens a Danish message popup. Otherwise StartGame runs on
 * application load: it sets the language to Danish, counts launches and loads LoginScene, passing
 * ApplicationFlowManager's BeginFlow. GameAnalytics is initialised when the application loads.
 */
using UnityEngine;
using I2.Loc;
using RalneLia;
using RalneLia.ApplicationFlow;
using Newtonsoft.Json.Linq;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using GameAnalyticsSDK;

public class PreloaderDradeto : MonoBehaviour
{

    public const string NOTIFICATION_TOTAL_GAME_LAUNCHED = "PushNotifications.TotalGameLaunched";
    public const string NOTIFICATION_FIRSTTIME = "PushNotifications.FirstTime";

    
    private LoadManager loadManager;

    void Awake()
    {
        MainApplication.OnApplicationLoaded(OnApplicationLoaded);
        Notifications.Instance.Register("DeviceTokenFailed", OnDeviceTokenFailed);
        Notifications.Instance.Register("doesGameNeedUpdate", DoesGameNeedUpdate);
    }



    void OnApplicationLoaded()
    {
        InitialzeGameAnalytics();
    }

  
    void OnDeviceTokenFailed(object payload)
    {
        PopupMediator.OpenPopup("DradetoMessagePopup", new MessagePopupVO { Message = "Du er stødt på et problem med vores server. Vær sikker på at du er online og prøv igen om lidt. Vi beklager fejlen." });
    }

    void DoesGameNeedUpdate(object payload)
    {
        // The payload must be a boxed bool; anything else throws on this cast.
        bool forceUpdate = (bool)payload;

        if(forceUpdate)
        {
            PopupMediator.OpenPopup("DradetoMessagePopup", new MessagePopupVO { Message = "Der er kommet en ny opdatering til spillet og du skal opdatere for at kunne spille videre." });
        } else
        {
            loadManager = LoadManager.Instance;
            // StartGame is passed to OnApplicationLoaded, the same hook Awake uses for analytics.
            MainApplication.OnApplicationLoaded(StartGame);
        }

    }


    void StartGame()
    {
        string lang = "Danish";
        // A missing language is only logged; the assignment below runs either way.
        if (!LocalizationManager.HasLanguage(lang))
        {
            Debug.LogError("cannot change language to " + lang + " because it is not included in the build");
        }
        LocalizationManager.CurrentLanguage = lang;

        int play_times = PVStorage.GetInt(NOTIFICATION_TOTAL_GAME_LAUNCHED);
        // The stored count grows by one per launch until it reaches 11. A stored 10 becomes 11,
        // after which it is left unchanged.
        if (play_times <= 10)
        {
            PVStorage.SetInt(NOTIFICATION_TOTAL_GAME_LAUNCHED, play_times + 1);
        }

        LoadManager.Instance.GetScene("LoginScene", ApplicationFlowManager.Instance.BeginFlow, 0f);
    }

    void InitialzeGameAnalytics()
    {
        GameAnalytics.Initialize();
    }
}
