/*
 * Sets up the world map when enabled: registers a load callback and sizes the parallax collider to
 * the camera view. Once the application has loaded, it starts the music and ambience, scrolls to
 * the last played game if one was stored, and posts a returning or introduction sound cue. Start
 * separately registers a buns widget refresh without count animation.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using UnityEngine;

public class WorldMapController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private ParallaxController parallax;

    [SerializeField]
    private WorldMapButtons wmButtons;


    [Header("Sound Triggers")]
    [SerializeField]
    private SoundEvent introduction;

    [SerializeField]
    private SoundEvent returnToGame;

    [SerializeField]
    private SoundEvent idle60s;

    [SerializeField]
    private SoundEvent idle120s;

    private void OnEnable()
    {
        // Registration comes before the camera check, so the callback is registered even with no
        // main camera.
        MainApplication.OnApplicationLoaded(OnApplicationLoaded);

        Camera cam = Camera.main;
        if (cam == null) return;

        // Width is twice the orthographic size times the screen ratio: 1920x1080 with size 5 gives
        // a box about 17.8 wide and 10 high.
        float aspect = (float)Screen.width / Screen.height * 2;
        parallax.boxCollider.size = new Vector3(cam.orthographicSize * aspect, cam.orthographicSize * 2, .1f);
    }

	private void Start()
    {
		MainApplication.OnApplicationLoaded(UpdateWidgets);
    }

	private void UpdateWidgets()
    {
		Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget { animateCount = false, getCount = () => AccountService.Child.buns });
    }

	private void OnApplicationLoaded()
    {
        SoundManager.Instance.PlayMusicWithFadeIn("IngameLoop", 1, true);
        SoundManager.Instance.PlayMusicWithFadeIn("wm_ambience", 1, false);

        string lastGamePlayed = PVStorage.GetString("lastGamePlayed");
        // A missing or empty stored name counts as a first visit and posts the introduction.
        if (!string.IsNullOrEmpty(lastGamePlayed))
        {
            wmButtons.SetScrollToGame(lastGamePlayed);

            // The returning cue plays only within the first 10 seconds of real time since startup.
            bool playedRecently = Time.realtimeSinceStartup < 10;
            if(playedRecently)
                returnToGame.Post();
        }
        else
        {
            introduction.Post();
        }
    }

    IEnumerator CheckSoundEvents()
    {
        // Posts each idle cue once, at 60 and 120 seconds after the coroutine starts.
        yield return new WaitForSeconds(60);
        idle60s.Post();

        yield return new WaitForSeconds(60);
        idle120s.Post();
    }


}
