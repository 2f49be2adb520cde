// Stand-in for the NativeGallery plug-in (the device's photo gallery, not rebuilt): saving is always permitted, the save is recorded (NativeGallery.StandIn.Saved as "album/filename") and reported as done.
using System.Collections.Generic;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }
    public delegate void MediaSaveCallback(string error);

    public static Permission SaveImageToGallery(Texture2D image, string album, string filename, MediaSaveCallback callback = null)
    {
        StandIn.Saved.Add(album + "/" + filename);
        callback?.Invoke(null);
        return Permission.Granted;
    }

    /// <summary>What the stand-in was sent (not a plug-in API): tests read it.</summary>
    public static class StandIn
    {
        public static readonly List<string> Saved = new List<string>();
    }
}
