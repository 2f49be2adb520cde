/*
 * Serializable settings types whose initializers give defaults, such as eight keys per safe and
 * three bilkajagten tries.
 */
using System;

[Serializable]
public class GameSettings
{
    public SafeProgression[] safeProgression;
    public string minRequiredVersion = "0.0.1";
    public int keysPerSafe = 8;
    public int bilkajagtenTries = 3;
    public int bilkajagtenBunreward = 500;
}

[Serializable]
public class SafeProgression
{
    public int bunReward;
}
