using UnityEngine;

/// <summary>
/// The template's video player for a scene's one video (the intro): plays the URL it is given in
/// the scene and calls back when the video closes, telling whether it was watched to the end.
/// </summary>
public class PVVideoPlayer : GameTemplate.VideoPlayer.VideoPlayer
{
    public delegate void VideoEndedCallback(bool watchedToEnd);

    [SerializeField]
    private string url;

    public void Play(VideoEndedCallback callback)
    {
        videoClosedCallback = (watchedToEnd) => callback(watchedToEnd);
        Init(url);
    }
}
