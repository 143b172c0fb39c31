/*
 * Opens the Google Play Games screen for one fixed leaderboard ID when executed.
 */
using UnityEngine;
using GooglePlayGames;

public class Leaderboard : MonoBehaviour
{
    void Execute()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
