/*
 * Plays a video from a URL, using a copy kept in PVStorage under the URL's file name when one
 * exists and otherwise downloading it with a progress bar, storing the bytes and playing the
 * stored file. Init chooses the source from the stored copy and the network reachability. Play
 * configures the Unity player and shows the video UI, while StartPlayback and SetRenderTarget
 * connect the video texture to a RawImage. Reaching the clip's end marks it as watched and runs
 * Close, which restores hidden objects and music and reports the result.
 */
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GameTemplate.VideoPlayer {
    public class VideoPlayer : MonoBehaviour {
        /// <summary>
        /// Receives true only when Close runs after the loop point was reached, and false when the
        /// video is closed earlier.
        /// </summary>
        public delegate void VideoClosedCallback (bool watchedToEnd);

        public delegate void VideoPausedCallback ();

        public delegate void VideoRestartedCallback ();

        protected VideoClosedCallback videoClosedCallback;
        private VideoPausedCallback videoPausedCallback;
        private VideoRestartedCallback videoRestartedCallback;

        #region <<----- REQUIRED REFERENCES ----->>
        [Header ("Required references")]
        [SerializeField] private UnityEngine.Video.VideoPlayer videoPlayer = default;
        [SerializeField] private RawImage renderTarget = default;
        [SerializeField] private AudioSource audioSource = default;
        [SerializeField] private SlicedSpriteProgressBar progressBar = default;
        [SerializeField] private TextMeshProUGUI progressDescription = default;
        #endregion <<----- REQUIRED REFERENCES ----->>

        #region <<----- OPTIONAL REFERENCES ----->>
        [Header ("Optional references")]
        [SerializeField] private VideoController videoController = default;
        [SerializeField] private AspectRatioFitter renderTargetAspectFitter = default;
        [SerializeField] private GameObject videoBackground = default;
        /// <summary>
        /// Each object here is deactivated while a video plays and reactivated by Close;
        /// SetObjectsToDisable expects the array and every entry to be non-null.
        /// </summary>
        [SerializeField] private GameObject[] objectsToDisableWhenPlaying = default;
        #endregion <<----- OPTIONAL REFERENCES ----->>

        // ----------- Settings -----------
        [Header ("Settings")]
        [SerializeField] private string connectingText = "Forbinder";
        [SerializeField] private string downloadingText = "Downloader";
        [SerializeField] private string downloadFailedText = "Download fejlede";

        // ----------- Variables -----------
        private string currentVideo;
        /// <summary>
        /// Reset to false by Init and set to true only in the loop-point handler, so Close can tell
        /// a finished clip from an early close.
        /// </summary>
        private bool playedToEnd;
        /// <summary>
        /// When false, Close deletes the stored file for currentVideo, so the next Init with the
        /// same URL has to download it again.
        /// </summary>
        private bool cacheCurrentVideo;
        /// <summary>
        /// Held so CancelDownload can stop the running download; it keeps pointing at the last
        /// download after that one finishes.
        /// </summary>
        private System.Collections.IEnumerator downloadRoutine;

        /// <summary>
        /// The controls start hidden; Play activates them only when a video actually starts.
        /// </summary>
        private void Start () {
            if (videoController != null) videoController.gameObject.SetActive (false);
        }

        /// <summary>
        /// Handlers are added on enable and removed in OnDisable, so re-enabling the component
        /// never attaches them twice.
        /// </summary>
        private void OnEnable () { // Subscribe all videoPlayer events
            videoPlayer.errorReceived += VideoPlayerErrorReceived;
            videoPlayer.prepareCompleted += VideoPlayerprepareCompleted;
            videoPlayer.loopPointReached += VideoPlayerloopPointReached;
        }

        private void OnDisable () { // Un-subscribe all events from videoPlayer
            videoPlayer.errorReceived -= VideoPlayerErrorReceived;
            videoPlayer.prepareCompleted -= VideoPlayerprepareCompleted;
            videoPlayer.loopPointReached -= VideoPlayerloopPointReached;
        }

        /// <summary> Main function for playing a video with this VideoPlayer </summary>
        public void Init (string url, bool cacheVideo = true) {
            playedToEnd = false;
            currentVideo = url;
            cacheCurrentVideo = cacheVideo;

            // The key is the last path segment of the URL, e.g. "a/b/clip.mp4" gives "clip.mp4",
            // so different URLs ending in the same file name share one stored entry.
            string key = GetVideoKey (url);
            // A stored copy is played whatever the network state is.
            if (MidaVel.Plugin.Backend.PVStorage.HasKey (key)) {
                // Video downloaded, load video from disk
                string path = MidaVel.Plugin.Backend.PVStorage.GetFilePath (key, string.Empty);
                Play (path);
            } else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
                // On a mobile data connection the download is wrapped in an action passed with the
                // notification; it starts only if a listener invokes that action.
                System.Action RequestDownload = () => {
                    downloadRoutine = DownloadVideo (url);
                    StartCoroutine (downloadRoutine);
                };
                Notifications.Instance.Dispatch ("Asking the user for data download", RequestDownload);
            } else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
                // On a local-area connection the download starts straight away, without asking.
                downloadRoutine = DownloadVideo (url);
                StartCoroutine (downloadRoutine);
            } else {
                // With no connection and nothing stored, nothing is played and the closed callback
                // is not invoked.
                Notifications.Instance.Dispatch ("Can't download video, no internet", null);
            }
        }

        /// <summary>
        /// Accepts a remote URL or the local path returned by PVStorage; it hides the listed
        /// objects, turns music off through the ToggleMusic notification and shows the controls
        /// before configuring the player.
        /// </summary>
        public void Play (string url) {
            Debug.Log ("Playing video: " + url);
            SetObjectsToDisable (false);
            Notifications.Instance.Dispatch ("ToggleMusic", false);
            // Activating the controller runs its OnEnable, which subscribes to frame events on the
            // player it references and calls its own Play.
            if (videoController != null) videoController.gameObject.SetActive (true);
            if (videoBackground != null) videoBackground.SetActive (true);

            videoPlayer.gameObject.SetActive (true);

            // The player may skip frames to keep up with real time, draws on the main camera's
            // near plane, and routes audio track 0 through audioSource.
            videoPlayer.skipOnDrop = true;
            videoPlayer.source = VideoSource.Url;
            videoPlayer.url = url;
            videoPlayer.playOnAwake = false;
            videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
            videoPlayer.targetCamera = Camera.main;
            videoPlayer.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
            videoPlayer.EnableAudioTrack (0, true);
            videoPlayer.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
            videoPlayer.EnableAudioTrack (0, true);
            videoPlayer.SetTargetAudioSource (0, this.audioSource);

            StartPlayback ();
        }

        /// <summary> Stop the current video and hides the video player </summary>
        public void Close () {
            // Music is turned back on first; the watched notification is dispatched before the
            // closed callback receives playedToEnd.
            Notifications.Instance.Dispatch ("ToggleMusic", true);
            videoPlayer.gameObject.SetActive (false);

            SetObjectsToDisable (true);

            if (videoBackground != null) videoBackground.SetActive (false);
            // The controller's Close hides its controls and deactivates its GameObject, which
            // removes its frame-event subscriptions.
            if (videoController != null) videoController.Close ();
            if (cacheCurrentVideo == false) MidaVel.Plugin.Backend.PVStorage.DeleteKey (GetVideoKey (currentVideo));

            if (playedToEnd) {
                Notifications.Instance.Dispatch ("Video Watched To End", currentVideo);
            }
            if (videoClosedCallback != null) videoClosedCallback (playedToEnd);
        }

        /// <summary> Cancels the current download </summary>
        public void CancelDownload () {
            // Only the most recent download is stopped, and the bar is hidden even when no
            // download is running.
            if (downloadRoutine != null) StopCoroutine (downloadRoutine);
            progressBar.gameObject.SetActive(false);
        }

        /// <summary> Helper function to start the playback of a video and
        /// start the render target coroutine that waits for the video to be prepared </summary>
        private void StartPlayback () {
            // Runs from Play and again from the prepareCompleted handler, so each video starts
            // SetRenderTarget twice; the second run reassigns the texture after preparation has
            // finished.
            videoPlayer.Play ();
            StartCoroutine (SetRenderTarget ());
        }

        /// <summary> Sets the active status on the referenced gameobjects </summary>
        private void SetObjectsToDisable (bool isActive) {
            foreach (GameObject go in objectsToDisableWhenPlaying) {
                go.SetActive (isActive);
            }
        }

        /// <summary>
        /// playedToEnd is set before Close so that Close reports true; pausing through the
        /// controller also swaps its play and pause buttons and stops its fade.
        /// </summary>
        private void VideoPlayerloopPointReached (UnityEngine.Video.VideoPlayer source) {
            playedToEnd = true;
            if (videoController != null) {
                videoController.Pause ();
            } else {
                videoPlayer.Pause ();
            }
            Close ();
        }

        private void VideoPlayerprepareCompleted (UnityEngine.Video.VideoPlayer source) {
            StartPlayback ();
        }

        /// <summary>
        /// Stops playback and hides the render target only; the other state set by Play stays as it
        /// is until Close runs.
        /// </summary>
        private void VideoPlayerErrorReceived (UnityEngine.Video.VideoPlayer source, string message) {
            Debug.Log ("Video ended, encountered an error. Message: " + message);
            videoPlayer.Stop ();
            videoPlayer.clip = null;
            renderTarget.gameObject.SetActive (false);
        }

        /// <summary> Fetches the video key by extracting the filename from an URL </summary>
        private string GetVideoKey (string url) {
            // A URL without any '/' yields the whole string as the key.
            string[] split = url.Split ('/');
            return split[split.Length - 1];
        }

        /// <summary> Coroutine that downloads a video from an URL. When the video is downloaded,
        /// it will be passed to the Play (string url) method </summary>
        private System.Collections.IEnumerator DownloadVideo (string url) {
            // The bar shows 0 with the connecting text until the first bytes arrive.
            progressBar.gameObject.SetActive (true);
            progressBar.UpdateProgress (0);
            progressDescription.text = connectingText;

            using (WWW www = new WWW (url)) {
                // Wait for download to be started
                while (www.progress == 0 && !www.isDone) yield return null;
                progressDescription.text = downloadingText;

                // progress runs from 0 to 1, so a value of 0.4 fills the bar to 40 percent.
                while (www.progress < 1 && !www.isDone) {
                    progressBar.UpdateProgress (www.progress);
                    yield return null;
                }

                // On error the coroutine ends with the failure text shown; nothing is stored or
                // played.
                if (www.error != null) {
                    progressDescription.SetText (downloadFailedText);
                    Debug.LogWarning (www.error);
                    yield break;
                }

                // The bytes are stored under the URL's key and played from the stored path, so a
                // later Init for the same file skips the download.
                Notifications.Instance.Dispatch ("Video downloaded", url);
                string key = GetVideoKey(url);
                MidaVel.Plugin.Backend.PVStorage.SetBytes(key, www.bytes);

                string path = MidaVel.Plugin.Backend.PVStorage.GetFilePath(key, string.Empty);
                Play (path);
            }
            
            // Reached only after a successful download, once Play has been called.
            progressBar.gameObject.SetActive(false);
        }

        /// <summary> Sets the raw image to the video texture and waits for the video to actually play before setting the aspect </summary>
        private System.Collections.IEnumerator SetRenderTarget () {
            renderTarget.texture = videoPlayer.texture;
            renderTarget.gameObject.SetActive (true);

            // Without a fitter, the coroutine ends after showing the raw image.
            if (renderTargetAspectFitter != null) {
                // The aspect is read only once the player reports playing; a 1920 by 1080 texture
                // gives about 1.78.
                yield return new WaitUntil (() => videoPlayer.isPlaying);
                float aspect = (float) videoPlayer.texture.width / (float) videoPlayer.texture.height;
                renderTargetAspectFitter.aspectRatio = aspect;
            }
        }
    }
}
