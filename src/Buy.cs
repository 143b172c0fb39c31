/*
 * Starts the no-ads purchase and, once premium is set, greys out and disables this button and both
 * No Ads buttons. Start caches this object's components and the NoAds scripts under the Menu Box
 * and the Game Over Box. Update checks every frame, and Execute asks Purchaser to buy and then
 * moves the shared purchase panel.
 */
using UnityEngine;
using System.Collections;

public class Buy : MonoBehaviour
{
    private Purchaser purchaserScript;

    private SpriteRenderer sr;
    private Button buttonScript;
    private Buy buyScript;
    private Collider2D col;

    private NoAds noAds1;
    private NoAds noAds2;

    void Start()
    {
        purchaserScript = Camera.main.GetComponent<Purchaser>();

        sr = GetComponent<SpriteRenderer>();
        buttonScript = GetComponent<Button>();
        buyScript = GetComponent<Buy>();
        col = GetComponent<Collider2D>();

        noAds1 = GameObject.Find("Menu Box").transform.FindChild("Misc").FindChild("No Ads").GetComponent<NoAds>();
        noAds2 = GameObject.Find("Game Over Box").transform.FindChild("Misc").FindChild("No Ads").GetComponent<NoAds>();
    }

    void Update()
    {
        // Requiring noAds2's collider to still be enabled makes this block run once, because the
        // block turns that collider off.
        if (AdManager.premium && noAds2.colNoAds.enabled)
        {
            sr.color = Color.gray;
            buttonScript.enabled = false;
            buyScript.enabled = false;
            col.enabled = false;

            noAds1.buttonScriptNoAds.enabled = false;
            noAds1.srNoAds.color = Color.gray;
            noAds1.colNoAds.enabled = false;

            noAds2.buttonScriptNoAds.enabled = false;
            noAds2.srNoAds.color = Color.gray;
            noAds2.colNoAds.enabled = false;
        }
    }

    void Execute()
    {
        StartCoroutine(BuyNoAds());
    }

    IEnumerator BuyNoAds()
    {
        purchaserScript.BuyNonConsumable();

        // The panel moves to a fixed position straight after the request; the store's answer comes
        // later through Purchaser.
        NoAds.transPurchase.position = new Vector3(0, 25, -3);

        yield return null;
    }
}
