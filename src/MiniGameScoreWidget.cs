/*
 * Keeps a running score and the player's stored highscore for a mini-game, driven only by three
 * notifications whose IDs are set in the inspector. Each update notification adds one point. A
 * reset zeroes the score and reloads the highscore from the child account. Game over commits a
 * higher score by dispatching a SetMinigameHighscoreEvent. The score label is recolored and
 * enlarged while the score is above the highscore.
 */
using TMPro;
using UnityEngine;
using MidaVel.Plugin.Backend;

public class MiniGameScoreWidget : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private string                playerDataHighscoreKey;
    [ConstStringPicker(typeof(NotificationIds), true)]
    [SerializeField] private string                UpdateNotificationID;
    [ConstStringPicker(typeof(NotificationIds), true)]
    [SerializeField] private string                ResetNotificationID;
    [ConstStringPicker(typeof(NotificationIds), true)]
    [SerializeField] private string                GameOverNotificationID;
    [SerializeField] private Color                 newHighscoreColor;

    [Header("Object Links")]
    [SerializeField] private TextMeshProUGUI    currentScoreObject;
    [SerializeField] private TextMeshProUGUI    highScoreObject;

    private int                                 score;
    private int                                 highscore;

    /// <summary>
    /// Static, so every instance shares it, and the last OnReset or OnGameOver on any instance
    /// decides its value; other code reads it through IsHighscoreBeaten.
    /// </summary>
    private static bool                         highscoreBeaten;

    private void OnEnable()
    {
        // The reset runs before registering, so both labels show their values before the first
        // notification can arrive.
        Initialize();

        Notifications.Instance.Register(UpdateNotificationID, OnUpdate);
        Notifications.Instance.Register(ResetNotificationID, OnReset);
        Notifications.Instance.Register(GameOverNotificationID, OnGameOver);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister(UpdateNotificationID, OnUpdate);
        Notifications.Instance.Unregister(ResetNotificationID, OnReset);
        Notifications.Instance.Unregister(GameOverNotificationID, OnGameOver);
    }

    private void Initialize()
    {
        OnReset();
    }

    private void OnUpdate(object payload = null)
    {
        // The payload is ignored, so each update notification is worth exactly one point.
        score++;
        UpdateScoreText(score);
    }

    private void OnReset(object payload = null)
    {
        score = 0;
        UpdateScoreText(score);

        highscore = GetHighscore();
        UpdateHighscoreText(highscore);

        highscoreBeaten = false;
    }

    private void OnGameOver(object payload = null)
    {
        //check if new highscore
        if(score > highscore)
        {
            // Since highscore now equals score, later score updates stop highlighting until the
            // score passes it again. Example: stored 5, score reaches 6, the label turns
            // newHighscoreColor at 1.5 scale, and at game over the event carries 6.
            highscore = score;
            UpdateHighscoreText(highscore);

            Notifications.Instance.DispatchGameEvent(new SetMinigameHighscoreEvent()
            {
                childId = AccountService.Child.guid,
                highscoreKey = playerDataHighscoreKey,
                highscore = highscore
            });

            highscoreBeaten = true;
        }
    }

    private void UpdateScoreText(int score)
    {
        currentScoreObject.text = score.ToString();

        bool isHighscore = score > highscore;
        currentScoreObject.color = isHighscore ? newHighscoreColor : Color.white;

        currentScoreObject.transform.TweenToScale(Vector3.one * (isHighscore ? 1.5f : 1f), 
                                                    0.5f, 
                                                    Curves.Instance.Overshoot, 
                                                    (Vector3)(Vector2.one/2f));
    }
    
    private void UpdateHighscoreText(int score)
    {
        highScoreObject.text = score.ToString();
        highScoreObject.transform.TweenToScale(Vector3.one, 0.5f, Curves.Instance.Overshoot, (Vector3)(Vector2.one/2f));
    }

    public int GetHighscore()
    {
        // A missing key gives 0; a stored value goes through Convert.ToInt32, which throws if it
        // cannot be read as an int.
        if (AccountService.Child.highscores.TryGetValue(playerDataHighscoreKey, out var value))
        {
            return System.Convert.ToInt32(value);
        }
        return 0;
    }

    public bool IsHighscoreBeaten()
    {
        return highscoreBeaten;
    }
}
