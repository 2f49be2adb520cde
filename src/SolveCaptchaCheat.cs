/*
 * Cheat that dispatches the "Solve Captcha" notification with a null payload for its listeners to
 * handle.
 */
using MidaVel.Plugin.Backend;

public class SolveCaptchaCheat : Cheat
{
    public override string Category => "Other";

    public override string DisplayName => "Solve Parent Captcha";

    public override void Execute()
    {
        Notifications.Instance.Dispatch("Solve Captcha", null);
    }
}
