/*
 * Waits for backend notifications and, once told no update is needed, starts the game. On the
 * first launch it loads the intro video scene and plays the video. StartGame then dispatches
 * GameLoadedAndStarting with flags for first play and changed terms. A required update or a device
 * token failure shows a message popup instead.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using MidaVel.Plugin.SignupWizard_2_0;

public class Preloader : MonoBehaviour
{
    const string INTROVIDEO = "HasSeenIntroVideo";
    LoadManager loadManager;
    Consent[] permissions;
    
	void Start()
	{
		Notifications.Instance.Register("DeviceTokenFailed", OnDeviceTokenFailed);
		Notifications.Instance.Register("doesGameNeedUpdate", DoesGameNeedUpdate);
		Notifications.Instance.Register("TermsNeedUpdating", TermsNeedUpdating);
	}

	void TermsNeedUpdating (object payload)
    {
        if (payload != null)
        {
            // Any non-null payload, even an empty array, later sets updatedTerms in StartGame.
            permissions = (Consent[])payload;
            print("TERMS NEED UPDATINGGGGGGGG! " + permissions.Length);
        }
    }
	
	void OnDeviceTokenFailed(object payload)
	{
		Notifications.Instance.Dispatch("OpenPopup", new OpenPopupParameters()
		{
			PopupName = "MessagePopup",
			ViewObject = new MessagePopupVO
			{
				Message = "Du er stødt på et problem med vores server. Vær sikker på at du er online og prøv igen om lidt. Vi beklager fejlen.",
			}
		} );
	}
	
	void DoesGameNeedUpdate(object payload)
	{
		// Unboxing a null or non-bool payload throws here.
		var updateGame = (bool)payload;
        
		if (updateGame)
		{
			Notifications.Instance.Dispatch("OpenPopup", new OpenPopupParameters()
			{
				PopupName = "MessagePopup",
				ViewObject = new MessagePopupVO
				{
					Message = "Der er kommet en ny opdatering til spillet og du skal opdatere for at kunne spille videre.",
				}
			} );
		}
		else
		{
			loadManager = LoadManager.Instance;
			bool hasSeenIntroVideo = PVStorage.GetBool(INTROVIDEO, false);
			if (hasSeenIntroVideo)
			{
				StartGame();
			}
			else
			{
				// LoadManager makes the scene active before this callback runs, so
				// FindObjectOfType searches with the intro scene loaded.
				loadManager.GetScene(LoadManager.SceneNames.INTROVIDEO, () =>
				{
					PVVideoPlayer pvVideoPlayer = FindObjectOfType<PVVideoPlayer>();
					pvVideoPlayer.Play(OnIntroVideoEnded);
				});
			}
		}
	}

	void StartGame() {

        bool termsNeedUpdating = false;
        bool firstGameStart = false;
        
        Application.targetFrameRate = 60;

        if (permissions != null)
        {
            termsNeedUpdating = true;
        }

        // The flag is set on the first start, so every later start reports firstStart as false.
        firstGameStart = !PVStorage.GetBool("Suppedas.HasPlayedGame");
        if (firstGameStart)
        {
            PVStorage.SetBool("Suppedas.HasPlayedGame", true);                
        }

        GameStartData data = new GameStartData()
        {
            firstStart = firstGameStart,
            updatedTerms = termsNeedUpdating,
        };
        
        
        Notifications.Instance.Dispatch(NotificationIds.GameEvents.GameLoadedAndStarting, data);
    }

	void OnIntroVideoEnded(bool success)
	{
		// The flag is stored whatever the value of success, so the video is not shown again.
		PVStorage.SetBool(INTROVIDEO, true);
		StartGame();
	} 
}

public class GameStartData
{
    public bool firstStart;
    public bool updatedTerms;
}
