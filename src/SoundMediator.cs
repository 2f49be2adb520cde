/*
 * Singleton that, once Initialize runs, answers each "ClosePopup" notification with "Play Button
 * Sound" while a SoundManager exists; repeat Initialize calls register nothing again.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class SoundMediator 
{
    public static SoundMediator Instance { get; set; }

    private SoundMediator()
    {
        Notifications.Instance.Register("ClosePopup", PlayCloseSound);
    }

    public static void Initialize()
    {
        if (Instance != null) return;

        Instance = new SoundMediator();
    }

    private void PlayCloseSound(object payload)
    {
        if (SoundManager.Instance)
        {
            Notifications.Instance.Dispatch("Play Button Sound", null);
        }
    }
}
