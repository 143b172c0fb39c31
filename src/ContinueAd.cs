/*
 * Handles the game-over continue button. The first continue of a game plays a rewarded video, and
 * AdManager's reward handler sets showed. If showed is still false three seconds later, NotShowed
 * enables mrNot through AdManager.FailToLoad.
 */
using UnityEngine;

public class ContinueAd : MonoBehaviour {
	
	public static bool showed;
	
	public static SpriteRenderer srContinue;
	public static ContinueAd caScript;
	
	void Awake () {
		
		showed = false;
		
		srContinue = GetComponent<SpriteRenderer>();
		caScript = GetComponent<ContinueAd>();
		
	}

	void NotShowed () {
		if (!showed) {
			AdManager.FailToLoad();
		}
	}

	/// <summary>
	/// GameManager.Retry calls this so a NotShowed pending from the previous game cannot fire.
	/// </summary>
	public static void Unload () {
		caScript.CancelInvoke();
	}
	
	void Execute () {
		if (GameManager.adVideoCounter == 0) {
			AdManager.ShowVideo();
			Invoke("NotShowed", 3F);
		} else {
			srContinue.color = Color.gray;
			GameManager.mrNot.enabled = true;
		}
	}
	
}
