/*
 * Works out how many of the remaining safes the child's keys could open, at 8 keys each, and sets
 * each safe icon to one of three states. It runs once the application has loaded, and again
 * through UpdateCount, which SafeController.EarnRewards calls after a safe opens.
 */
using RalneLia.MiniGameBase;
using MelviVik.Plugin.MainApplication;
using UnityEngine;

/// <summary>
/// Marks safes as opened, openable with the current keys, or locked.
/// </summary>
public class SafeProgressionController : MonoBehaviour
{
    private const int KEYS_REQUIRED = 8;

    [SerializeField]
    private SafeIconController[] controllers = null;

    public void UpdateCount()
    {
        OnLoaded();
    }

    private void Start()
    {
        MainApplication.OnApplicationLoaded(OnLoaded);
    }

    private void OnLoaded()
    {
        SafeProgression[] safeProgression = BackendAdapter.Instance.GetGameSettings().safeProgression;
        int safesOpened = AccountService.Child.safesOpened;
        int keys = AccountService.Child.keys;
        int canOpenSafes = 0;

        int remainingKeys = keys;

        // Each remaining safe takes 8 keys while enough are left. Example: 2 opened, 19 keys gives
        // 2 openable, 3 left over.
        for (int i = safesOpened; i < safeProgression.Length; i++)
        {
            if (KEYS_REQUIRED <= remainingKeys)
            {
                remainingKeys -= KEYS_REQUIRED;
                canOpenSafes++;
            }
        }

        for (int i = 0; i < controllers.Length; i++)
        {
            // Indices below safesOpened count as opened, and the next canOpenSafes indices as
            // openable. Example: 2 opened and 2 openable marks icons 0 to 1 opened, icons 2 to 3
            // openable, and icon 4 onward locked.
            if (safesOpened > i)
            {
                controllers[i].Init(false, true);
            }
            else if (safesOpened + canOpenSafes > i)
            {
                controllers[i].Init(false, false);
            }
            else
            {
                controllers[i].Init(true, false);
            }
        }
    }
}
