/*
 * Places a highscore marker at the tower height matching the stored highscore whenever a new game
 * begins.
 */
using MidaVel.Plugin.Backend;
using TMPro;
using UnityEngine;

public class TowerBuildingHighscorePlacer : MonoBehaviour
{
    [SerializeField] private MiniGameScoreWidget scoreWidget;
    [SerializeField] private TextMeshPro highscoreLabel;

    private void OnEnable()
    {
        if (scoreWidget == null)
        {
            Debug.LogError("score widget not set on this object ", gameObject);
        }
        Notifications.Instance.Register("BeginPlayNewGame", PlaceHighscore);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("BeginPlayNewGame", PlaceHighscore);
    }
    private void PlaceHighscore(object payload = null)
    {
        var highscore = scoreWidget.GetHighscore();
        if (highscore == 0)
        {
            // With no highscore yet the marker is moved far away.
            transform.position = Vector3.one * -1000f;
            return;
        }
        // Counts each block as tall as the base block: base at y 0, height 1 and highscore 5 put
        // the marker at 5.5, the top of the fifth block.
        transform.position = TowerBase.Position + Vector3.up * TowerBase.Bounds.size.y * highscore + Vector3.up * TowerBase.Bounds.extents.y;
        highscoreLabel.text = highscore.ToString();
    }
}
