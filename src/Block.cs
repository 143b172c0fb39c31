/*
 * Runs a pooled block. Its first contacts play a random hit sound and report the stored best
 * score, plus the highest achievement tier it reaches, to the social platform. The block ends the
 * game when it falls below y -5. A fall outside play, or during GameManager's grace period, only
 * returns the block to its pool.
 */
using System;
using UnityEngine;

public class Block : MonoBehaviour {

	private AudioSource dieSound;
	private AudioSource hit1Sound;
	private AudioSource hit2Sound;
	private AudioSource hit3Sound;
	private AudioSource hit4Sound;
	
	private int dice;
	private Vector3 dieExplosionPosition;
	
	private int hitCount;
	private bool playable;

	void Awake () {
		dieSound = GameObject.Find("Die Sound").GetComponent<AudioSource>();
		hit1Sound = GameObject.Find("Hit-1 Sound").GetComponent<AudioSource>();
		hit2Sound = GameObject.Find("Hit-2 Sound").GetComponent<AudioSource>();
		hit3Sound = GameObject.Find("Hit-3 Sound").GetComponent<AudioSource>();
		hit4Sound = GameObject.Find("Hit-4 Sound").GetComponent<AudioSource>();
	}
	
	// OnEnable, not Start, so that a pooled block taken again starts with a fresh count.
	void OnEnable () {
		hitCount = 0;
		playable = true;
	}

	void Update () {
		if (GetComponent<Transform>().position.y < -5F) {
			// During play, a fall shakes the camera, places an explosion below the block's x and
			// starts the game-over animation. GameManager.Die follows 0.4 seconds later through
			// Die.
			if ((GameManager.playing)&&(!GameManager.gracePeriod)) {
			
				if (!GameManager.animCameraShake.isPlaying) {
					GameManager.animCameraShake.Play();
				}
				
            	dieExplosionPosition = new Vector3(GetComponent<Transform>().position.x, -7F, -1F);
				GameManager.dieExplosionPool.TryGetNextObject(dieExplosionPosition, Quaternion.Euler(Vector3.zero));
	
				dieSound.Play();
				GameManager.gameOverAnim.Play();
				Invoke("Die", 0.4F);
				
			}
			
			// Deactivation hands the block back to its pool in every case.
			gameObject.SetActive(false);
		}
	}

	void OnCollisionEnter2D (Collision2D col) {
		
		// hitCount++ runs first on every contact, so only contacts 1 to 8 can sound, even counting
		// muted ones. Playable then mutes further sounds for 0.15 seconds after each sound.
		if ((hitCount++ <= 7)&&(playable)) {
			
			dice = UnityEngine.Random.Range(0, 4);
			
			if (dice == 0) {
				hit1Sound.Play();
			} else if (dice == 1) {
				hit2Sound.Play();
			} else if (dice == 2) {
				hit3Sound.Play();
			} else {
				hit4Sound.Play();
			}
		
			playable = false;
			Invoke("MakePlayable", 0.15F);
			
			// GameManager writes this key only in Die, so a record set in the current game is
			// reported here only after that game ends.
			int best = PlayerPrefs.GetInt("best");
			
			Social.ReportScore(best, "YOUR_LEADERBOARD_ID", (bool success) => {
        	});
			
			// Only the highest tier reached is reported. For example, a best of 34 reports the 30
			// achievement alone.
			if (best >= 50) {
			
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_50", 100.0f, (bool success) => {
        		});
				
			} else if (best >= 40) {
			
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_40", 100.0f, (bool success) => {
        		});
				
			} else if (best >= 30) {
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_30", 100.0f, (bool success) => {
        		});
				
			} else if (best >= 20) {
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_20", 100.0f, (bool success) => {
        		});
				
			} else if (best >= 10) {
			
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10", 100.0f, (bool success) => {
        		});
				
			}
			
		}
		
	}

	void MakePlayable () {
		playable = true;
	}

	/// <summary>
	/// Die sets playing to false, so this check stops a second GameManager.Die when another fallen
	/// block has already ended the game.
	/// </summary>
	void Die () {
		if (GameManager.playing) {
			GameManager.Die();
		}
	}
	
}
