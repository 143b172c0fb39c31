/*
 * Configures and activates Google Play Games as the social platform during Awake, then starts
 * sign-in. The static connected flag holds the latest authentication result and is false until a
 * sign-in succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TMPro;

public class GooglePlayManager : MonoBehaviour
{
    public static bool connected;

    void Awake()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Connect();
    }

    void Connect()
    {
        // The callback can arrive after Awake returns, so code reading connected may see false
        // while sign-in is still running.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                connected = true;
            }
            else
            {
                connected = false;
            }
        });
    }

    void Update()
    { 
        
    }
}
