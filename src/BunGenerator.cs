/*
 * Turns a minigame's elapsed play time into a bun count. Notifications drive it: a new game resets
 * the totals, BeginPlayNewGame takes the game model's bun data and starts a polling coroutine, and
 * GameEnded or GameExited stops it. Click down and up events stamp the time of the last
 * interaction. When the bun data requires activity, the coroutine refreshes the count only while
 * that stamp is recent. The count sits in a static field so the game controller can read it after
 * the game ends.
 */
using System.Collections;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class BunGenerator : MonoBehaviour, IClickListener, IInputListener
{
    private static int bunsEarnedLastGame = 0;
    public static int BunsEarnedLastGame
    {
        get { return bunsEarnedLastGame; }
    }

    private static float lastInteractionTimestamp = 0f;
    /// <summary>
    /// Returns the Time.time of the last click down or up, or 0 after a reset, rather than an
    /// elapsed span.
    /// </summary>
    public static float TimeSinceLastAction
    {
        get { return lastInteractionTimestamp; }
    }

    public InputListenerSet inputListeners;
    
    private BunGeneratorData bunData;
    private float gameStartTimestamp = 0f;
    private int lastBunsEarned = 0;

    void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
        AddListener();
        Notifications.Instance.Register("PrepareNewGame", ResetBunsEarned);
        Notifications.Instance.Register("BeginPlayNewGame", BeginGame);
        Notifications.Instance.Register("GameEnded", EndGame);
        Notifications.Instance.Register("GameExited", EndGame);
        Notifications.Instance.Register("Bun data changed", BunDataChanged);
    }

    void OnDisable()
    {
        RemoveListener();
        Notifications.Instance.Unregister("PrepareNewGame", ResetBunsEarned);
        Notifications.Instance.Unregister("BeginPlayNewGame", BeginGame);
        Notifications.Instance.Unregister("GameEnded", EndGame);
        Notifications.Instance.Unregister("GameExited", EndGame);
        Notifications.Instance.Unregister("Bun data changed", BunDataChanged);
    }

    void ResetBunsEarned(object payload)
    {
        Debug.Log("Resetting buns earned!");
        lastBunsEarned = 0;
        bunsEarnedLastGame = 0;
        lastInteractionTimestamp = 0;
    }

    void BeginGame(object payload)
    {
        ResetBunsEarned(null);
        gameStartTimestamp = Time.time;
        var gameModel = payload as MidaVel.GameTemplate.Gamelogic.GameModel<RalneLia.MiniGameBase.RalneLiaData, RalneLia.MiniGameBase.DradetoLevel>;
        bunData = gameModel.GameData.GameIdentity.BunData;
        if (bunData != null)
        {
            // Started by name so that the string overload of StopCoroutine in EndGame can stop it.
            StartCoroutine("UpdateBunCount");
        }
    }

    void EndGame(object payload)
    {
        StopCoroutine("UpdateBunCount");
        bunData = null;
    }

    void BunDataChanged (object payload)
    {
        bunData = payload as BunGeneratorData;
    }

    #region IClickListener implementation

    public void AddListener()
    {
        inputListeners.AddListener(this);
    }

    public void RemoveListener()
    {
        inputListeners.RemoveListener(this);
    }

    public void OnClickDown(TouchData touchData)
    {
        lastInteractionTimestamp = Time.time;
    }

    public void OnClickUp(TouchData touchData)
    {
        lastInteractionTimestamp = Time.time;
    }

    #endregion

    void UpdateBunsEarned()
    {
        // The curve gives the running total, not an increment: with keys at (0s, 0) and (60s, 10),
        // 30 seconds in evaluates to 5.0, which floors to 5 buns.
        bunsEarnedLastGame = Mathf.FloorToInt(bunData.bunsOverSeconds.Evaluate(Time.time - gameStartTimestamp));
        if (bunsEarnedLastGame < 0)
        {
            bunsEarnedLastGame = 0;
        }
    }

    IEnumerator UpdateBunCount()
    {
        float waitTime = 1f;
        if (bunData.requirePlayerActivity && bunData.requiredActivityPerSecond < 2f)
        {
            // A window under two seconds is polled twice per window, so a window of 1.5 gives a
            // wait of 0.75 seconds.
            waitTime = bunData.requiredActivityPerSecond/2f;
        }

        while (true){

            if (bunData.requirePlayerActivity)
            {
                // Without a recent click the count freezes. It is recomputed from the total
                // elapsed time, so it jumps to the curve value once activity resumes.
                if (Time.time - lastInteractionTimestamp < bunData.requiredActivityPerSecond)
                {
                    UpdateBunsEarned();
                }
            }
            else
            {
                UpdateBunsEarned();
            }

            yield return new WaitForSeconds(waitTime);
        }
    }
}
