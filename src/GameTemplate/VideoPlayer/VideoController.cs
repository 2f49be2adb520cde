using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GameTemplate.VideoPlayer {
    /// <summary>
    /// Drives the on-screen controls for a UnityEngine.Video.VideoPlayer: play/pause buttons, a
    /// seek slider with time labels, and a background whose canvas group fades out after a delay
    /// while playing.
    /// </summary>
    public class VideoController : MonoBehaviour {
        #region <<----- REQUIRED REFERENCES ----->>
        [Header ("Required references")]
        [SerializeField] private UnityEngine.Video.VideoPlayer videoPlayer = default;
        #endregion <<----- REQUIRED REFERENCES ----->>

        #region <<----- OPTIONAL REFERENCES ----->>
        [Header ("Optional references")]
        [SerializeField] private Image background = default;
        [SerializeField] private Button playButton = default;
        [SerializeField] private Button pauseButton = default;
        [SerializeField] private Button closeButton = default;
        [SerializeField] private Slider videoTimeSlider = default;
        [SerializeField] private TextMeshProUGUI currentTimeLabel = default;
        [SerializeField] private TextMeshProUGUI totalVideoTimeLabel = default;
        [SerializeField] private CanvasGroup canvasGroup = default;
        #endregion <<----- OPTIONAL REFERENCES ----->>

        // ----------- Settings -----------
        [Header ("Settings")]
        [Range (0, 2)]
        [SerializeField] private float fadeTime = 1;

        /// <summary>
        /// Seconds the controls stay fully visible during playback before fading out; 0 starts the
        /// fade on the next frame.
        /// </summary>
        [Range (0, 10)]
        [SerializeField] private float fadeOutAfterDelay = 2;

        // ----------- Variables -----------
        private float totalVideoTime;
        /// <summary>
        /// Holds the one fade coroutine that may run, so a new fade can stop the previous one
        /// instead of both writing alpha.
        /// </summary>
        private System.Collections.IEnumerator fadeRoutine;

        private void OnEnable () {
            // frameReady only fires while sendFrameReadyEvents is true; without it the slider and
            // current-time label never move.
            videoPlayer.sendFrameReadyEvents = true;
            videoPlayer.frameReady += OnFrameReady;
            videoPlayer.prepareCompleted += OnPrepareCompleted;
            // Playback starts every time this controller is enabled, so showing it resumes the
            // video.
            Play ();
        }
        private void OnDisable () {
            videoPlayer.frameReady -= OnFrameReady;
            videoPlayer.prepareCompleted -= OnPrepareCompleted;
        }
        #region <<----- ON SLIDER EVENTS ----->>
        /// <summary> OnSelect event forwarded from UI Slider EventTrigger component </summary>
        public void OnSliderSelect () {
            // Stops frame updates from overwriting the slider while the user drags it;
            // OnSliderDeselect resubscribes.
            videoPlayer.frameReady -= OnFrameReady;
        }

        /// <summary> OnDeselect event forwarded from UI Slider EventTrigger component </summary>
        public void OnSliderDeselect () {
            // The seek happens once on release, not on every slider change, so dragging only
            // updates the label.
            Seek (videoTimeSlider.normalizedValue);
            videoPlayer.frameReady += OnFrameReady;
        }

        /// <summary> Seeks the videoPlayer forward or backward with the specified seekPoint </summary>
        public void Seek (float seekPoint) {
            seekPoint = Mathf.Clamp01 (seekPoint);
            // Example: frameCount 300 and seekPoint 0.5 gives frame 150; the clamp keeps the
            // result within 0..frameCount.
            uint frame = (uint) Mathf.FloorToInt (videoPlayer.frameCount * seekPoint);
            videoPlayer.frame = frame;
        }

        /// <summary> Also used as onValueChanged callback for a UI Slider component </summary>
        public void OnSliderValueChanged (float value) {
            // totalVideoTime stays 0 until OnPrepareCompleted sets it, so before that this label
            // shows zero time.
            float currentVideoTime = totalVideoTime * value;
            if (currentTimeLabel != null) {
                currentTimeLabel.text = TimeConverter.ConvertSecondsToMMSS (Mathf.FloorToInt (currentVideoTime));
            }
        }
        #endregion <<----- ON SLIDER EVENTS ----->>

        /// <summary> On Background clicked event on VideoPlayer </summary>
        public void OnBackgroundClicked () {
            // The background's active state decides the toggle: visible controls fade out, hidden
            // ones fade in.
            if (background.gameObject.activeSelf) {
                StartFadeRoutine (FadeOut ());
            } else {
                StartFadeRoutine (FadeIn ());
            }
        }

        /// <summary> Hides the video controls and deactivates this controller </summary>
        public void Close () {
            if (canvasGroup != null) {
                canvasGroup.alpha = 0;
            }

            if (background != null) {
                background.gameObject.SetActive (false);
            }

            if (closeButton != null) {
                SoundManager.Instance.PlaySound ("ButtonClick");
            }
            gameObject.SetActive (false);
        }

        /// <summary> OnClick callback on VideoPlayer Play Button component. Used to resume the paused video too. </summary>
        public void Play () {
            videoPlayer.Play ();
            if (playButton != null) {
                SoundManager.Instance.PlaySound ("ButtonClick");
                playButton.gameObject.SetActive (false);
            }
            if (pauseButton != null) {
                pauseButton.gameObject.SetActive (true);
            }
            // The auto fade-out is only scheduled when the controls are fully shown; a partial
            // alpha during a fade leaves them as they are.
            if (canvasGroup != null && canvasGroup.alpha == 1) {
                StartFadeRoutine (FadeOutAfterDelay ());
            }
        }

        /// <summary> OnClick callback on VideoPlayer Pause Button component. </summary>
        public void Pause () {
            videoPlayer.Pause ();
            if (playButton != null) {
                playButton.gameObject.SetActive (true);
            }
            if (pauseButton != null) {
                SoundManager.Instance.PlaySound ("ButtonClick");
                pauseButton.gameObject.SetActive (false);
            }
            // Stopping the fade keeps the controls visible while paused.
            if (fadeRoutine != null) StopCoroutine (fadeRoutine);
        }

        /// <summary> Callback for videoPlayer.PrepareCompleted </summary>
        private void OnPrepareCompleted (UnityEngine.Video.VideoPlayer source) {
            if (totalVideoTimeLabel != null) {
                // Example: 900 frames at 30 fps gives 30 seconds. Only computed when the total
                // label exists, so without that label totalVideoTime stays 0 and the current-time
                // label reads zero.
                totalVideoTime = (videoPlayer.frameCount / videoPlayer.frameRate);
                totalVideoTimeLabel.text = TimeConverter.ConvertSecondsToMMSS (Mathf.FloorToInt (totalVideoTime));
            }
        }

        /// <summary> Invoked once every time a new video frame is made available during playback </summary>
        private void OnFrameReady (UnityEngine.Video.VideoPlayer source, long frameIdx) {
            // Example: frame 150 of 300 gives 0.5, which sets the slider halfway and, with a 30
            // second video, the label to 15 seconds.
            float normalizedTime = (float)frameIdx / (float)videoPlayer.frameCount;
            int currentVideoTime = Mathf.FloorToInt (totalVideoTime * normalizedTime);

            if (videoTimeSlider != null) videoTimeSlider.normalizedValue = normalizedTime;
            if (currentTimeLabel != null) currentTimeLabel.text = TimeConverter.ConvertSecondsToMMSS (currentVideoTime);
        }

        /// <summary> Helper function to call a fade coroutine while also making sure to stop the previous fade </summary>
        private void StartFadeRoutine (System.Collections.IEnumerator routine) {
            if (fadeRoutine != null) StopCoroutine (fadeRoutine);

            fadeRoutine = routine;
            StartCoroutine (fadeRoutine);
        }

        private System.Collections.IEnumerator FadeOutAfterDelay () {
            yield return new WaitForSeconds (fadeOutAfterDelay);
            StartFadeRoutine (FadeOut ());
        }

        /// <summary> Fading in the background with alpha 0-1 </summary>
        private System.Collections.IEnumerator FadeIn () {
            background.gameObject.SetActive (true);
            if (canvasGroup == null) yield break;

            float t = canvasGroup.alpha;

            while (t < 1f) {
                // fadeTime 0 makes this step infinite, so alpha jumps to 1 in one frame.
                t += Time.deltaTime / fadeTime;

                canvasGroup.alpha = t;
                yield return null;
            }

            canvasGroup.alpha = 1;
            // When the fade-in ends during playback the controls hide again after
            // fadeOutAfterDelay.
            if (videoPlayer.isPlaying) StartFadeRoutine (FadeOutAfterDelay ());
        }

        /// <summary> Fading out the background with alpha from 1-0</summary>
        private System.Collections.IEnumerator FadeOut () {
            if (canvasGroup == null) {
                background.gameObject.SetActive (false);
                yield break;
            }

            float t = canvasGroup.alpha;

            while (t > 0f) {
                // As in FadeIn, fadeTime 0 completes the fade in one frame; the background is
                // deactivated only after alpha reaches 0.
                t -= Time.deltaTime / fadeTime;

                canvasGroup.alpha = t;
                yield return null;
            }

            canvasGroup.alpha = 0;
            background.gameObject.SetActive (false);
        }
    }
}
