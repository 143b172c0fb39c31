/*
 * Shows the saved best score on this text and stores 0 first if no best score exists yet.
 */
using UnityEngine;
using TMPro;

public class MenuBest : MonoBehaviour
{
    void Start()
    {
        if (!PlayerPrefs.HasKey("best"))
        {
            PlayerPrefs.SetInt("best", 0);
        }

        GetComponent<TextMeshPro>().text = string.Empty + PlayerPrefs.GetInt("best");
    }
}
