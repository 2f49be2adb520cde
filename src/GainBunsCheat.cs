/*
 * Sets the current child's buns to the cheat's integer parameter, dispatches the whole child array
 * as a debug player-data event, then refreshes the buns widget with an animated count.
 */
using JalveRa.Events;

public class GainBunsCheat : Cheat
{
    public override string Category => "Economy";

    public override string DisplayName => "Gain buns";

    public override System.Type[] ExpectedParameters => new System.Type[] { typeof(int) };

    public override void Execute()
    {
        Child child = AccountService.Child;
        // Replaces rather than adds: a parameter of 5 leaves exactly 5 buns.
        child.buns = (int)parameters[0];

        Child[] allChilds = AccountService.Player.childs;
        MidaVel.Plugin.Backend.Notifications.Instance.DispatchGameEvent(new DebugSetPlayerDataEvent
        {
            key = "childs",
            value = allChilds
        });

        MidaVel.Plugin.Backend.Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget { animateCount = true, getCount = () => AccountService.Child.buns });
    }
}
