/*
 * Value object for a bun reward popup: location, count, highscore and message texts, an early-end
 * flag and two callbacks.
 */
using System;

public struct BunRewardVO
{
    public string rewardLocationName;
    public int Buns;

    public string NewHighscore;
    public string CustomHighscore;
    public string CustomMessage;
    public bool PrematureEnd;
    public Action CloseCallback;
    public Action OpenedAction;
}
