// Stand-in for the NativeShare plug-in (the device's share sheet, not rebuilt): it records what it is asked to share (NativeShare.StandIn.Shared) and shows nothing.
using System.Collections.Generic;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        StandIn.Shared.Add(body);
    }

    /// <summary>What the stand-in was sent (not a plug-in API): tests read it.</summary>
    public static class StandIn
    {
        public static readonly List<string> Shared = new List<string>();
    }
}
