/*
 * On the retry button's Execute, hides the game-over banner and starts a new game through
 * GameManager.Retry.
 */
using UnityEngine;

public class Retry : MonoBehaviour {
	
	void Execute () {		
		AdManager.adBanner.Hide();
		GameManager.Retry();
	}
	
}
