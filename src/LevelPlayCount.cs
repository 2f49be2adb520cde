/*
 * Per-game play record; gameName starts empty rather than null.
 */
using System;

[Serializable]
public class LevelPlayCount
{
    public bool hasPlayed;
    public int timesPlayedWithoutKey;
    public string gameName = string.Empty;
}
