using System;
using UnityEngine;

/// <summary>
/// Wraps Unity's Social API for the leaderboard. Results arrive later through the handlers, which
/// are read when they arrive.
/// </summary>
public static class UnitedGameService
{
    private const string leaderboardID = "YOUR_LEADERBOARD_ID";

    public static bool isLoggedIn { get; private set; }
    public static Action<bool> onSaveScoreResult;
    public static Action<int> onLoadScore;

    public static void LogIn()
    {
        Social.localUser.Authenticate(success =>
        {
            isLoggedIn = success;
        });
    }

    public static void SaveScore(int score)
    {
        Social.ReportScore(score, leaderboardID, success =>
        {
            if (onSaveScoreResult != null)
            {
                onSaveScoreResult(success);
            }
        });
    }

    public static void ShowRank()
    {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Hands on the local user's score on the leaderboard, or 0 when there is none.
    /// </summary>
    public static void LoadScore()
    {
        Social.LoadScores(leaderboardID, scores =>
        {
            var score = Array.Find(scores, x => x.userID == Social.localUser.id);
            if (onLoadScore != null)
            {
                onLoadScore(score != null ? (int)score.value : 0);
            }
        });
    }
}
