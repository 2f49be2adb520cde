using System.Collections.Generic;
using com.adjust.sdk;

/// <summary>
/// Sends the game's attribution events to Adjust: a child added, the parent area opened, the safe
/// played. Adjust starts when the singleton is first used.
/// </summary>
public class PVAdjust : Singleton<PVAdjust>
{
    public enum AdjustEvents
    {
        ChildAdded,
        ParentAreaAccessed,
        PlayMrMystique
    }

    /// <summary>
    /// The app and event tokens come from the Adjust dashboard; these are placeholders to fill in.
    /// </summary>
    private const string AppToken = "YOUR_ADJUST_APP_TOKEN";

    private static readonly Dictionary<AdjustEvents, string> eventTokens = new Dictionary<AdjustEvents, string>
    {
        { AdjustEvents.ChildAdded, "YOUR_CHILD_ADDED_TOKEN" },
        { AdjustEvents.ParentAreaAccessed, "YOUR_PARENT_AREA_ACCESSED_TOKEN" },
        { AdjustEvents.PlayMrMystique, "YOUR_PLAY_MR_MYSTIQUE_TOKEN" },
    };

    void Awake()
    {
        Adjust.start(new AdjustConfig(AppToken, MainApplication.IsEditor ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production));
    }

    public void FireAdjustEvent(AdjustEvents adjustEvent)
    {
        Adjust.trackEvent(new AdjustEvent(eventTokens[adjustEvent]));
    }
}
