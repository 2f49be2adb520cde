/*
 * Connects the comic shelf screen to the video reader through broadcast notifications. Start hands
 * LoadBookcase to the application-loaded hook, which passes the sheet URL to the bookcase.
 * Handlers registered in OnEnable and removed in OnDisable open and close the reader, turn a
 * watched-to-end video into a "User finished a comic" broadcast plus a read event, and run
 * download requests, asking for a parent sum first until that has been solved once.
 */
using GameTemplate.VideoPlayer;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;

namespace RalneLia.ComicGame
{
    /// <summary>
    /// Routes comic notifications: opens the video reader, records finished comics, and gates
    /// mobile data downloads behind a parent sum.
    /// </summary>
    public class ComicGameController : GameControllerBase
    {
        [Header("References")]
        [SerializeField]
        private VideoPlayer comicReader;

        [SerializeField]
        private ComicBookcase comicBookcase;

        void Start()
        {
            // The bookcase is not filled directly here but from LoadBookcase, passed as a callback
            // to the application-loaded hook.
            MainApplication.OnApplicationLoaded(LoadBookcase);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Each key and handler registered here has a matching Unregister in OnDisable, so a
            // change to one list must be made in the other too.
            Notifications.Instance.Register("Opening comic", OpenComic);
            Notifications.Instance.Register("Closing comic", CloseComic);
            Notifications.Instance.Register("Asking the user for data download", OnDataDownloadRequested);
            Notifications.Instance.Register("Can't download video, no internet", OnDownloadNotPossible);
            Notifications.Instance.Register("Video Watched To End", OnVideoWatchedToEnd);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            Notifications.Instance.Unregister("Opening comic", OpenComic);
            Notifications.Instance.Unregister("Closing comic", CloseComic);
            Notifications.Instance.Unregister("Asking the user for data download", OnDataDownloadRequested);
            Notifications.Instance.Unregister("Can't download video, no internet", OnDownloadNotPossible);
            Notifications.Instance.Unregister("Video Watched To End", OnVideoWatchedToEnd);
        }
        
        public void PlayClickSound()
        {
            SoundManager.Instance.PlaySound("ButtonClick");
        }
        
        /// <summary>
        /// Rebroadcasts so the matching book shows its check mark, then logs a read event for the
        /// current child.
        /// </summary>
        private void OnVideoWatchedToEnd(object payload)
        {
            // The payload is cast with as, so a non-string payload becomes null and that null is
            // still rebroadcast and logged as the comic URL.
            string url = payload as string;
            Notifications.Instance.Dispatch("User finished a comic", url);

            var childEvent = new ReadComicEvent
            {
                childId = AccountService.Child.guid,
                comicUrl = url
            };

            Notifications.Instance.DispatchGameEvent(childEvent);
        }

        private void OnDownloadNotPossible(object payload)
        {
            PopupMediator.OpenPopup("NoInternetPopup", null);
        }

        /// <summary>
        /// The payload must be an Action; the first solved sum stores a flag so later downloads
        /// start without asking.
        /// </summary>
        private void OnDataDownloadRequested(object payload)
        {
            var callback = payload as System.Action;
            // The flag defaults to false, so every request opens the captcha popup until one sum
            // has been solved.
            if(!PVStorage.GetBool("DataDownloadAllowed", false))
            {
                PopupUtility.OpenPopup("ParentCaptchaPopup", new ParentCaptchaVO {
                    HeaderTitle = "Mobildata",
                    BodyText = "Ved at løse følgende regnestykke giver du app’en lov til at hente tegneserier over mobilnettet og dermed gøre brug af mobildata. Når regnestykket er løst behøver du ikke at løse det igen for at hente nye tegneserier. Tegneserierne fylder mellem 30 og 60MB.\n",
                    OnSuccessCallback = () =>
                    {
                        // The flag is saved only after the download callback runs.
                        callback();
                        PVStorage.SetBool("DataDownloadAllowed", true);
                    }
                });
            }
            else
            {
                // With the flag already stored, the download callback runs at once with no popup.
                callback();
            }
        }

        private void OpenComic(object payload)
        {
            SoundManager.Instance.PlaySound("ButtonClick");

            string url = payload as string;
            // The reader object is activated before Init receives the book's URL.
            comicReader.gameObject.SetActive(true);
            comicReader.Init(url, true);

            // introductionVO is not declared in this class; it is stopped each time a comic opens.
            introductionVO.Stop();
        }

        private void CloseComic(object payload)
        {
            // Close is called while the reader is still active, and only then is its object
            // hidden.
            comicReader.Close();
            comicReader.gameObject.SetActive(false);
        }

        protected override void OnPrepareNewGame(object payload)
        {
            base.OnPrepareNewGame(payload);
            
            // A new game begins straight after the base class has prepared it.
            BeginGame();
        }

        private void LoadBookcase()
        {
            comicBookcase.Init(ComicConstants.COMIC_SHEET_URL);
        }
    }
}
