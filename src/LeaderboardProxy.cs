/*
 * Posts a level id and a list of Facebook ids as JSON to the game backend's leaderboard endpoint
 * and hands back the returned scores, highest first. GetScores is a coroutine, so it does nothing
 * until the caller runs or yields it. A bad or unreadable reply still reaches the success callback
 * as an empty array, while a failed request goes to onFail.
 */
using System.Collections;
using System.Linq;
using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using UnityEngine;

public static class LeaderboardProxy
{
    private const string LEADERBOARD_URL = "app/leaderboard";
    private static string _leaderboardUrl = null;
    /// <summary>
    /// Built on first access from PVSettings' base URL plus "app/leaderboard" and cached, so a
    /// later change to the base URL is not picked up.
    /// </summary>
    private static string LeaderboardUrl
    {
        get
        {
            if (_leaderboardUrl == null)
            {
                _leaderboardUrl = PVSettings.Instance.GameBackendBaseURL + LEADERBOARD_URL;
            }
            return _leaderboardUrl;
        }
    }

    public static IEnumerator GetScores(int levelKey, string[] friends, System.Action<Score[]> callback, System.Action onFail = null)
    {
        // A struct local; both fields are assigned before serialisation, which C# definite
        // assignment requires.
        ScoreRequest request;
        request.levelId = levelKey.ToString();
        request.facebookIds = friends;

        string json = JsonMapper.ToJson(request);
        Debug.Log("Leaderboard, sent data: " + json);

        yield return HttpHelpers.PostCo(LeaderboardUrl, json, (success, response, data) =>
        {
            if (success)
            {
                // Starts empty, so the callback still receives an array when the reply has no
                // scores or fails to parse.
                Score[] scores = new Score[] { };
				try
                {
					var result = JsonMapper.ToObject<ScoreResult>(data);
					if (result.scores != null)
					{
						// Scores arrive as strings and are compared as integers, so "90" and "120"
						// come back as 120, then 90; a non-numeric score throws here, is caught
						// below, and leaves the array empty.
						scores = result.scores.OrderByDescending(s => System.Convert.ToInt32(s.score)).ToArray();
					}
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("Could not parse return result from the leaderboard: " + data + ". " + e.Message);
				}

                if (callback != null)
                {
                    callback(scores);
                }
            }
            else
            {
                Debug.Log("Failed!");
                if (onFail != null)
                {
                    onFail();
                }
            }
        }, false);
    }

    public struct Score
    {
        public string score;
        public string facebookID;
    }

    public struct ScoreRequest
    {
        public string levelId;
        public string[] facebookIds;
    }

    public struct ScoreResult
    {
        public string levelId;
        public Score[] scores;
    }
}
