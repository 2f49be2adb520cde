using UnityEngine;

/// <summary>
/// Sends the game's attribution events (a child added, the parent area opened, the safe played).
/// </summary>
public class PVAdjust : Singleton<PVAdjust>
{
    public enum AdjustEvents
    {
        ChildAdded,
        ParentAreaAccessed,
        PlayMrMystique
    }

    public void FireAdjustEvent(AdjustEvents adjustEvent)
    {
        Debug.Log("Attribution event: " + adjustEvent);
    }
}
