/*
 * Runs the key-and-safe reward screen. Init shows the keys already in the safe, adds the new ones
 * one at a time, plays a voice line and stores the new key count. Once the keys reach the per-safe
 * limit it opens the safe, waits for OnSafeOpened to grant buns and for OnSafeExit to end the
 * reward display, then drops in a fresh safe. Afterwards, if any key was added, it loads the last
 * played minigame or the world map.
 */
using RalneLia;
using RalneLia.MiniGameBase;
using RalneLia.SafeGame;
using RalneLia.Tracking;
using MidaVel.Plugin.Backend;
using System.Collections;
using UnityEngine;

public class SafeController : MonoBehaviour
{
    [SerializeField]
    private Animator safeAnimator = null;
    [SerializeField]
    private Animator[] keyAnimators = null;

    [SerializeField]
    private SafeProgressionController progressionController = null;

    [Header("Sound events")]
    [SerializeField]
    private SoundEvent safeFirstKey = null;
    [SerializeField]
    private SoundEvent safeAnotherKey = null;
    [SerializeField]
    private SoundEvent safeSevenKeys = null;
    [SerializeField]
    private SoundEvent safeAllKeys = null;
    [SerializeField]
    private SoundEvent finalSafeAllKeys = null;
    [SerializeField]
    private SoundEvent safeEnter = null;
    [SerializeField]
    private Transform bunSpawnWorld;
    [SerializeField]
    private GameObject flyingBunPrefab;

    /// <summary>
    /// Set by OnSafeExit; Unlock waits on it before showing the next safe.
    /// </summary>
    private bool finishedShowingRewards = false;
    private GameSettings gameSettings;
    private Camera mainCamera;
    /// <summary>
    /// True once at least one new key appears; only then does the key routine leave the scene.
    /// </summary>
    private bool newKeySpawned;
    public void Init(int keys)
    {
        mainCamera = Camera.main;
        gameSettings = BackendAdapter.Instance.GetGameSettings();

        safeAnimator.SetTrigger("SpawnImmediate");

        StartCoroutine(SpawnKeysRoutine(keys));

        PVAdjust.Instance.FireAdjustEvent(PVAdjust.AdjustEvents.PlayMrMystique);
        Notifications.Instance.DispatchGameEvent(new MiniGameStarted() { birthday = AccountService.Child.profileData.birthdate, gameIdentity = MiniGameController.GetGameIdentity<SafeGameIdentity>().name });
    }

    public void OnSafeExit()
    {
        finishedShowingRewards = true;
    }

    public void OnSafeOpened()
    {
        EarnRewards();
    }

    #region Safe Functionality

    private void EarnRewards()
    {
        finishedShowingRewards = false;

        SafeProgression[] progression = gameSettings.safeProgression;
        // safesOpened indexes the progression, so it must be below its length; the reward belongs
        // to the safe being opened now.
        SafeProgression openingSafe = progression[AccountService.Child.safesOpened];

        StartCoroutine(SpawnBuns(openingSafe.bunReward));

        progressionController.UpdateCount();

        Notifications.Instance.Dispatch("Safe opened");
        Notifications.Instance.DispatchGameEvent(new OpenSafeEvent() { childId = AccountService.Child.guid, openedSafe = openingSafe });
    }

    private void ResetAllKeys()
    {
        foreach (Animator keyAnimator in keyAnimators)
        {
            keyAnimator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses a voice line by key count. In order: the entry line when the count equals the keys
    /// already in the safe, then the first key, below 7, exactly 7, and 8 or more, with a separate
    /// line for the last safe. When sound is off, the callback still runs after 2 seconds so the
    /// waiting routine can continue.
    /// </summary>
    private void PlayVoiceOver(int numberOfKeys, System.Action callback = null)
    {
        bool isMute = !BackendAdapter.Instance.GetPlayerData<bool>("sound");

        if (isMute)
        {
            CoroutineRunner.ExecuteAfter(callback, 2f);
            return;
        }

        if (numberOfKeys == AccountService.Child.keysInCurrentSafe)
        {
            safeEnter.Post(callback);
        }
        else if (numberOfKeys == 1)
        {
            safeFirstKey.Post(callback);
        }
        else if (numberOfKeys < 7)
        {
            safeAnotherKey.Post(callback);
        }
        else if (numberOfKeys == 7)
        {
            safeSevenKeys.Post(callback);
        }
        else if (numberOfKeys >= 8)
        {
            if (AccountService.Child.safesOpened == (gameSettings.safeProgression.Length - 1))
            {
                finalSafeAllKeys.Post(callback);
            }
            else
            {
                safeAllKeys.Post(callback);
            }
        }
    }
    #endregion

    private void SpawnBun(int bunNumber, int bunCount)
    {
        // Converts the bun start point from world to screen space for the UI widget animation.
        Vector3 position = mainCamera.WorldToScreenPoint(bunSpawnWorld.position);
        Notifications.Instance.Dispatch("Updated widget counts with animatables", new AnimatableWidgetCount()
        {
            animationPath = "Animations/UI/FlyingBunReward",
            objectPrefab = flyingBunPrefab,
            spawnPosition = position,
            textOverride = bunCount.ToString(),
            widgetToUpdate = typeof(BunsWidget)
        });
    }

    private IEnumerator SpawnBuns(int numberOfBuns)
    {
        // Each flying bun shows the running total: starting from 10 buns, a reward of 3 is
        // labelled 11, 12 and 13.
        int startBuns = AccountService.Child.buns;
        for (int i = 0; i < numberOfBuns; i++)
        {
            SpawnBun(i, startBuns + i + 1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    private IEnumerator SpawnKeysRoutine(int numberOfKeys)
    {
        // Keys already in the safe appear at once, without sound.
        for (int i = 0; i < keyAnimators.Length; i++)
        {
            if (i < AccountService.Child.keysInCurrentSafe)
            {
                keyAnimators[i].gameObject.SetActive(true);
                keyAnimators[i].SetTrigger("SpawnImmediate");
            }
        }

        yield return new WaitForSeconds(0.5f);

        // New keys animate from the current count up to the total, capped at keysPerSafe; with 3
        // in the safe and 5 in total, keys 4 and 5 appear 0.2 seconds apart.
        for (int i = AccountService.Child.keysInCurrentSafe; i < Mathf.Min(numberOfKeys, gameSettings.keysPerSafe); i++)
        {
            keyAnimators[i].gameObject.SetActive(true);
            SoundManager.Instance.PlaySound("SafeKeyHit");
            newKeySpawned = true;
            yield return new WaitForSeconds(0.2f);
        }

        bool returnToGame = false;

        // The voice callback sets returnToGame; the routine waits for it only after any unlock has
        // finished.
        PlayVoiceOver(numberOfKeys, () => returnToGame = true);

        // A full safe stores a key count of 0; otherwise the new total is stored.
        if (numberOfKeys >= gameSettings.keysPerSafe)
        {
            Notifications.Instance.DispatchGameEvent(new AddKeysToSafeEvent() { childId = AccountService.Child.guid, keysInCurrentSafe = 0 });
        }
        else
        {
            Notifications.Instance.DispatchGameEvent(new AddKeysToSafeEvent() { childId = AccountService.Child.guid, keysInCurrentSafe = numberOfKeys });
        }

        if (numberOfKeys >= gameSettings.keysPerSafe)
        {
            yield return Unlock();
        }

        yield return new WaitUntil(() => returnToGame);
        yield return new WaitForSeconds(1f);

        if (newKeySpawned)
        {
            ExitSafeGame();
        }
    }

    private IEnumerator Unlock()
    {
        yield return new WaitForSeconds(.5f);
     
        safeAnimator.SetTrigger("Open");

        SoundManager.Instance.PlaySound("SafeOpen");

        // Waits for OnSafeExit. The next safe appears only if safesOpened is still below the
        // progression length.
        yield return new WaitUntil(() => finishedShowingRewards);

        if (gameSettings.safeProgression.Length > AccountService.Child.safesOpened)
        {
            safeAnimator.ResetTrigger("SpawnImmediate");
            safeAnimator.SetTrigger("Appear");
            SoundManager.Instance.PlaySound("SafeGroundHit");
        }

        ResetAllKeys();

        yield return new WaitForSeconds(2.5f);
    }

    private void ExitSafeGame()
    {
        string targetScene = "WorldMap";

        // Returns to the game played before the safe when one is recorded; otherwise it falls
        // through to the world map.
        if (newKeySpawned)
        {
            string lastPlayedGame = AccountService.Child.lastPlayedGame;
            if (!string.IsNullOrEmpty(lastPlayedGame))
            {
                MiniGameController.LoadMinigame(MiniGameController.GetIdentityFromName(lastPlayedGame));
                return;
            }
        }

        LoadManager.Instance.GetScene(targetScene, null);
        Notifications.Instance.Dispatch("GameExited");
    }
}
