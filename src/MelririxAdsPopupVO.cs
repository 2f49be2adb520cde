/// <summary>
/// Value object holding a video URL and the callback for when the video ends.
/// </summary>
public struct MelririxAdsPopupVO
{
    public string Url;
    public PVVideoPlayer.VideoEndedCallback OnVideoEndedCallback;
}
