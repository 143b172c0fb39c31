/*
 * Opens the Google Play Games achievements screen when Execute is called.
 */
using UnityEngine;
using GooglePlayGames;

public class Achievements : MonoBehaviour
{
    void Execute()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();         
    }
}
