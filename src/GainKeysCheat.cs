/*
 * Sets the current child's keys to the cheat's integer parameter, replacing the old count, and
 * dispatches the whole child array as a debug player-data event; no widget refresh follows.
 */
using JalveRa.Events;
using System;

public class GainKeysCheat : Cheat
{
    public override string Category => "Economy";

    public override string DisplayName => "Gain keys";

    public override Type[] ExpectedParameters => new Type[] { typeof(int) };

    public override void Execute()
    {
        Child child = AccountService.Child;
        child.keys = (int)parameters[0];

        Child[] allChilds = AccountService.Player.childs;
        MidaVel.Plugin.Backend.Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent
        {
            key = "childs",
            value = allChilds
        });
    }
}
