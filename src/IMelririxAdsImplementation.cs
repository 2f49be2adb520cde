/*
 * Ad contract: records and clears watched video URLs, names its popup and exposes the ad service.
 */
using MidaVel.Plugin.Backend;

public interface IMelririxAdsImplementation
{
  bool HasVideoBeenSeen(string url);
  void RegisterMelririxVideoWatched(string url);
  void ClearAllWatchedMelririxVideos();

  string GetPopupName();
  OblaTia.IAdService GetService();
}
