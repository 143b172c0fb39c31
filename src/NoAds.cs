/*
 * Brings the shared purchase panel in front of the camera when a No Ads button runs Execute. Start
 * publishes the panel through a static field and exposes this object's renderer, button and
 * collider so that Buy can disable them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NoAds : MonoBehaviour
{
    public static Transform transPurchase;

    private Transform transCamera;
    public SpriteRenderer srNoAds;
    public Button buttonScriptNoAds;
    public Collider2D colNoAds;

    void Start()
    {
        transPurchase = GameObject.Find("Purchase").transform;
        transCamera = Camera.main.transform;

        srNoAds = GetComponent<SpriteRenderer>();
        buttonScriptNoAds = GetComponent<Button>();
        colNoAds = GetComponent<Collider2D>();
    }

    void Execute()
    {
        // The camera's current x is used so the panel lines up with whatever horizontal position
        // the camera is at.
        transPurchase.position = new Vector3(transCamera.position.x, 0, -6);
    }

}
