/*
 * Plays the intro video with sound and music off, then restores them. It saves the player's sound
 * and music settings, dispatches both toggles off, instantiates the video prefab as a child and
 * plays it with a callback. That callback dispatches the saved settings back and destroys the
 * video object.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class WorldmapIntroVideoButton : MonoBehaviour
{
    [SerializeField]
    GameObject introVideoPrefab;

    IntroVideoPlayer videoPlayer;

    bool previousSound;
    bool previousMusic;

    public void PlayIntroVideo()
    {
        Player player = BackendAdapter.Instance.GetPlayer();

        // Saved before muting so the restore uses the pre-video values.
        previousSound = player.sound;
        previousMusic = player.music;

        Notifications.Instance.Dispatch("ToggleSound", false);
        Notifications.Instance.Dispatch("ToggleMusic", false);

        GameObject introVideoObject = Instantiate(introVideoPrefab, transform);
        videoPlayer = introVideoObject.GetComponent<IntroVideoPlayer>();
        videoPlayer.Play(OnVideoEnded);
    }

    void OnVideoEnded()
    {
        Notifications.Instance.Dispatch("ToggleSound", previousSound);
        Notifications.Instance.Dispatch("ToggleMusic", previousMusic);

        // The null check keeps a repeated end callback from destroying twice.
        if(videoPlayer != null)
        {
            Destroy(videoPlayer.gameObject);
            videoPlayer = null;
        }
    }
}
