/*
 * Holds the game's shared state in static fields and runs the round loop. Start finds the scene
 * objects and calls Retry, which resets everything for a new game. Each AddTotal call raises
 * total. Reaching goal calls StartTimer, and Update then turns the clock arrow for about four
 * seconds before calling Touchdown. Touchdown scores a point, raises the goal and swaps in a new
 * set prefab. A fallen Block calls Die, which saves the best score and shows the game-over panel
 * and ads. Continue resumes play after a rewarded video, with a grace period of graceMax seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour {
	
	public static SpriteRenderer srGame;
	public static int  bgDice;
	public static Sprite        bg1, bg2, bg3, bg4, bg5;
	public static EZObjectPool  dieExplosionPool;
	public static ParticleSystem scoreExplosion;
	
	public static string selectedShape;
	public static byte   selectedSize;
	public static byte   selectedSlot;
	
	public static TextMeshPro tmpScore, tmpBest;
	public static int      score, best;
	
	/// <summary>
	/// The first goal, and also the score below which TakeSet draws only from the early sets.
	/// </summary>
	private const int initialGoal = 10;
	
	public static TextMeshPro tmpTotal, tmpGoal;
	public static int      total, goal;
	
	public static Transform transClock;
	public static bool      timerOn;
	public static float     arrowRotation;
	private   Transform     clockArrow;
	
	public static Transform transBlockPools;
	
	/// <summary>
	/// Set prefabs not yet used in the current cycle. TakeSet removes each one it returns, so sets
	/// do not repeat until the list is refilled.
	/// </summary>
	public static ArrayList setList;
	
	public static GameObject currentSet;
	
	public static float platformSizeOriginal;
	public static Transform transPlatform;
	public static float platformSize;
	
	public static bool playing;
	
	public static TextMeshPro tmpGameOverScore, tmpGameOverBest;
	public static Transform transGameOver;
	
	public static Animation animCameraShake;
	
	public static int adVideoCounter;
	public static int adInterstitialCounter;
	public static MeshRenderer mrNot; 
	
	public static AudioSource clockSound;
	public static AudioSource dieSound;
	public static AudioSource goalSound;
	
	public static SpriteRenderer srContinue;
	public static Collider2D colContinue;
	public static Button continueButton;
	
	public static int setDice;
	
	public static Spawner spawnerScript;
	public static Slot slot1, slot2;
	
	public static MeshRenderer mrTut1, mrTut2, mrTut3, mrTut4, mrTut5, mrTut6;
	
	public static SpriteRenderer srPreview;
	
	public static Animation gameOverAnim;
	
	/// <summary>
	/// While true, Block ignores falls below the floor. Update clears it once gracePeriodTime has
	/// counted down.
	/// </summary>
	public static bool gracePeriod;
	public static float gracePeriodTime;
	public static float graceMax;
	
	void Start () {
		
		graceMax = 3F;
	
		srPreview = GameObject.Find("Preview").GetComponent<SpriteRenderer>();
		
		// The tutorial renderers are looked up only while the "tutorial" key is missing. Every
		// later use checks the same key, so they are never used once it is set.
		if (!PlayerPrefs.HasKey("tutorial")) {
			mrTut1 = GameObject.Find("Tutorial 1").GetComponent<MeshRenderer>();
			mrTut2 = GameObject.Find("Tutorial 2").GetComponent<MeshRenderer>();
			mrTut3 = GameObject.Find("Tutorial 3").GetComponent<MeshRenderer>();
			mrTut4 = GameObject.Find("Tutorial 4").GetComponent<MeshRenderer>();
			mrTut5 = GameObject.Find("Tutorial 5").GetComponent<MeshRenderer>();
			mrTut6 = GameObject.Find("Tutorial 6").GetComponent<MeshRenderer>();
			
			mrTut1.enabled = true;
			mrTut2.enabled = true;
		}
		
		slot1 = GameObject.Find("Slot 1").GetComponent<Slot>();
		slot2 = GameObject.Find("Slot 2").GetComponent<Slot>();
		spawnerScript = GameObject.Find("Spawner").GetComponent<Spawner>();
		
		srGame = GetComponent<SpriteRenderer>();
		adInterstitialCounter = 0;
		
		clockSound = GameObject.Find("Clock Sound").GetComponent<AudioSource>();
		dieSound = GameObject.Find("Die Sound").GetComponent<AudioSource>();
		goalSound = GameObject.Find("Goal Sound").GetComponent<AudioSource>();
			
		animCameraShake = Camera.main.GetComponent<Animation>();
		
		transGameOver = GameObject.Find("Game Over").GetComponent<Transform>();
		tmpGameOverScore = GameObject.Find("Game Over Score").GetComponent<TextMeshPro>();
		tmpGameOverBest = GameObject.Find("Game Over Best").GetComponent<TextMeshPro>();
		
		transBlockPools = GameObject.Find("Block Pools").GetComponent<Transform>();
		
		dieExplosionPool = GameObject.Find("Die Explosion Pool").GetComponent<EZObjectPool>();
		scoreExplosion = GameObject.Find("Score Explosion").GetComponent<ParticleSystem>();
		
		tmpScore   = GameObject.Find("Score").GetComponent<TextMeshPro>();
		tmpBest    = GameObject.Find("Best").GetComponent<TextMeshPro>();
		
		tmpTotal   = GameObject.Find("Total").GetComponent<TextMeshPro>();
		tmpGoal    = GameObject.Find("Goal").GetComponent<TextMeshPro>();
		
		transClock = GameObject.Find("Clock").GetComponent<Transform>();
        clockArrow = GameObject.Find("Clock-Arrow").GetComponent<Transform>();
		
		transPlatform = GameObject.Find("Platform").GetComponent<Transform>();
		// Captured once so Retry can restore the platform width that Touchdown shrinks.
		platformSizeOriginal = transPlatform.localScale.x;

		mrNot = GameObject.Find("Game Over Not").GetComponent<MeshRenderer>();
		srContinue = GameObject.Find("Game Over Continue").GetComponent<SpriteRenderer>();
		colContinue = GameObject.Find("Game Over Continue").GetComponent<Collider2D>();
		continueButton = GameObject.Find("Game Over Continue").GetComponent<Button>();
		
		// Retry needs every reference above, plus AdManager's ads and ContinueAd's script. Their
		// Awake methods create those before any Start runs.
		Retry();
		
		gameOverAnim = GameObject.Find("Game Over Logo").GetComponent<Animation>();
		
	}
	
	public static void ResetSlots () {
		Slot.srShapeNext.sprite = spawnerScript.sprTriangleRight;
		Slot.tmpSizeNext.text = "1.0\"";
		
		slot1.srShape.sprite = spawnerScript.sprBox;
		slot1.tmpSize.text = "0.75\"";
		
		slot2.srShape.sprite = spawnerScript.sprCircle;
		slot2.tmpSize.text = "0.5\"";
		
		Slot.srShapeNext.color = Color.yellow;
		slot1.srShape.color = Color.green;
		slot2.srShape.color = Color.cyan;
		
		// A rectangle may have left a slot at half scale.
		Slot.srShapeNext.transform.localScale = new Vector3(0.30F, 0.30F, 1F);
		slot1.srShape.transform.localScale = new Vector3(0.30F, 0.30F, 1F);
		slot2.srShape.transform.localScale = new Vector3(0.30F, 0.30F, 1F);
		
		// The selected slot index carries across games, but the selection takes the reset
		// contents. Slot 1 holds a 0.75 box (size 2) and slot 2 a 0.5 circle (size 1).
		if (selectedSlot == 0) {
			selectedShape = slot1.srShape.sprite.name;
			selectedSize = 2;
		} else {
			selectedShape = slot2.srShape.sprite.name;
			selectedSize = 1;
		}
	}
	
	public static void Retry () {
	
		gracePeriod = false;
		// The time restarts with the flag off, so a new game gets no grace. Update simply counts
		// the time down to zero.
		gracePeriodTime = graceMax;
	
		if (!PlayerPrefs.HasKey("tutorial")) {
			mrTut1.enabled = true;
			mrTut2.enabled = true;
			mrTut3.enabled = false;
			mrTut4.enabled = false;
			mrTut5.enabled = false;
			mrTut6.enabled = false;
		}
	
		ResetSlots();
		
		AdManager.LoadAds();

		ContinueAd.Unload();
		continueButton.enabled = true;
		srContinue.color = Color.white;
		colContinue.enabled = true;
		
		// Cleared so the last game's reward does not count as shown in a new NotShowed check.
		ContinueAd.showed = false;
		
		// Found by name because currentSet is nulled below. Touchdown names every set it spawns
		// "Current Set".
		Destroy(GameObject.Find("Current Set"));
		
		mrNot.enabled = false;
		adVideoCounter = 0;
		
		playing = true;
		
		setList = new ArrayList();
		RefillSetList();
		
		currentSet = null;
		
		score = 0;
		tmpScore.text = "" + score;
		
		// Creates the stored best at 0 on the first run.
		if (!PlayerPrefs.HasKey("best")) {
			PlayerPrefs.SetInt("best", 0);
		}
		
		best = PlayerPrefs.GetInt("best");
		tmpBest.text  = "Best: " + best;
		
		total = 0;
		goal  = initialGoal;
		tmpTotal.text = "" + total;
		tmpGoal.text  = "Goal: " + initialGoal;
		
		platformSize = platformSizeOriginal;
		transPlatform.localScale = new Vector3(platformSize, 1.5F, 1F);
		Spawner.sizeMultiplier = Spawner.multiplier1;
		
		// The clock is parked at y -25. StartTimer moves it to -4.3, and Continue checks that
		// value to tell whether a countdown was running.
		transClock.localPosition = new Vector3(0F, -25F, -2F);
		timerOn = false;
		arrowRotation = 0F;
		
		ClearBlocks();
		
		transGameOver.position = new Vector3(25F, 0F, 0F);
		
		srPreview.enabled = true;
		
		if (selectedSlot == 0) {
			srPreview.sprite = spawnerScript.sprBox;
			srPreview.color = Slot.green;
		} else {
			srPreview.sprite = spawnerScript.sprCircle;
			srPreview.color = Slot.cyan;
		}
	}
	
	public static void Continue () {
	
		gracePeriod = true;
		gracePeriodTime = graceMax;
		
		transGameOver.position = new Vector3(25F, 0F, 0F);
		
		continueButton.enabled = false;
		srContinue.color = Color.gray;
		colContinue.enabled = false;
		
		// ContinueAd plays a video only while this is 0, which allows one continue per game.
		adVideoCounter++;

		AdManager.adBanner.Hide();
		
		playing = true;
		
		// The exact float compare holds because StartTimer assigns the same -4.3F literal. It is
		// true only when the game ended mid-countdown, since Update and Retry move the clock back
		// to -25.
		if (transClock.localPosition.y == -4.3F) {
			clockSound.Play();
			timerOn = true;
		}
	}
	
	public static void ClearSetList () {
		setList.Clear();
	}
	
	public static void RefillSetList () {
		for (int a = 1; a <= 46; a++) {
		  setList.Add(Resources.Load("Set " + a));
		}
	}
	
	public static GameObject TakeSet () {
	
		// Refills with all 46 prefabs once every set has been used.
		if (setList.Count <= 0) {
			RefillSetList();
		}
		
		// With the full list, Range(0, 46 - 31) yields indices 0 to 14. So while score is below
		// the first goal, only the first 15 entries left in the list can be drawn.
		if (score < initialGoal) {
			setDice = UnityEngine.Random.Range(0, setList.Count - 31);
		} else {
			setDice = UnityEngine.Random.Range(0, setList.Count);
		}
	
		GameObject go = (GameObject)setList[setDice];
		setList.RemoveAt(setDice);
		return go;
	}
	
	public static void AddTotal () {
	
		total++;
		
		// Each further call at or above goal calls StartTimer again, which sets the arrow back to
		// 0.1 and restarts the countdown.
		if (total >= goal) {
			StartTimer();
		}
		
		tmpTotal.text = "" + total;	
		
		if (!PlayerPrefs.HasKey("tutorial")) {
		
			// The tutorial ends on the first AddTotal after the first point. That call hides the
			// last hint and saves the key.
			if (score == 1) {
				mrTut6.enabled = false;
				PlayerPrefs.SetInt("tutorial", 1);
				return;
			}
		
			// Hints advance at totals 1 and 6 of the first round: hints 1 and 2 give way to 3 and
			// 4, then to 5. Touchdown shows hint 6.
			if (total == 1) {
				mrTut1.enabled = false;
				mrTut2.enabled = false;
				mrTut3.enabled = true;
				mrTut4.enabled = true;
			} else if (total == 6) {
				mrTut3.enabled = false;
				mrTut4.enabled = false;
				mrTut5.enabled = true;
			}
			
		}
		
	}

	public static void Touchdown () {
	
		srPreview.enabled = true;
		
		if (!PlayerPrefs.HasKey("tutorial")) {
			mrTut5.enabled = false;
			mrTut6.enabled = true;
		}
		
		// Range(1, 6) excludes 6, so one of Background-1 to Background-5 is picked.
		bgDice = UnityEngine.Random.Range(1, 6);
		srGame.sprite = Resources.Load<Sprite>("Background-" + bgDice);
	
		goalSound.Play();
		
		total = 0;
		score++;
		
		// The goal grows by one per point up to score 10, then only on even scores, capped at 25.
		// Scores 1 to 10 give goals 11 to 20, and goal 25 is reached at score 20.
		if ((score <= initialGoal)||((score > initialGoal)&&(score % 2 == 0))) {
			if (goal < 25) {
				goal++;
				tmpGoal.text = "Goal: " + goal;
			}
		}
		
		if (score > best) {
			best = score;
			tmpBest.text = "Best: " + best;
		}
		
		// Goals up to 15 (scores 1 to 5) use multiplier1, goals 16 to 20 (scores 6 to 10) use
		// multiplier2, and higher goals use multiplier3.
		if (goal <= 15) {
			Spawner.sizeMultiplier = Spawner.multiplier1;
		} else if (goal <= 20) {
			Spawner.sizeMultiplier = Spawner.multiplier2;
		} else {
			Spawner.sizeMultiplier = Spawner.multiplier3;
		}
		
		tmpTotal.text = "" + total;
		tmpScore.text = "" + score;
		
		Destroy(currentSet);
		currentSet = Instantiate<GameObject>(TakeSet());
		currentSet.name = "Current Set";
		
		scoreExplosion.Play();
		ClearBlocks();
		
		// Every fourth point narrows the platform by 0.01, as long as it is still above 0.48.
		if ((score % 4 == 0)&&(platformSize > 0.48F)) {
			platformSize = platformSize - 0.01F;
			transPlatform.localScale = new Vector3(platformSize, 1.5F, 1F);
		}
		
		Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) => {
        });
		
		if (score == initialGoal) {
        	Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10", 100.0f, (bool success) => {
        	});
		} else if (score == 20) {
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_20", 100.0f, (bool success) => {
        	});
		} else if (score == 30) {
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_30", 100.0f, (bool success) => {
        	});
		} else if (score == 40) {
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_40", 100.0f, (bool success) => {
        	});
		} else if (score == 50) {
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_50", 100.0f, (bool success) => {
        	});
		}
		
	}

	public static void Die () {
	
		// Calls the spawner's release handler, as if the pointer had been lifted.
		spawnerScript.OnMouseUp();
		
		clockSound.Stop();
		playing = false;
		
		// PlayerPrefs "best" is written only here, and only when the new best beats the stored
		// value.
		if (PlayerPrefs.GetInt("best") < best) {
			PlayerPrefs.SetInt("best", best);
		}
		
		tmpGameOverScore.text = "" + score;
		tmpGameOverBest.text = "" + best;
		transGameOver.position = new Vector3(0F, 0F, 0F);
		
		if (!AdManager.premium) {
			// Post-increment: counts 0 to 3 show the banner, and count 4 shows the interstitial
			// and resets. So every fifth game over by a non-premium player shows an interstitial.
			if (adInterstitialCounter++ >= 4) {
				adInterstitialCounter = 0;
				AdManager.ShowInterstitial();
			} else {
				AdManager.ShowBanner();
			}
		}
	}
	
	public static void ClearBlocks () {
		// Deactivates each active child of every pool under Block Pools, returning the blocks to
		// their pools.
		foreach (Transform pool in transBlockPools) {
			foreach (Transform obj in pool) {
				if (obj.gameObject.activeSelf) {
					obj.gameObject.SetActive(false);
				}
			}
		}
	}
	
	public static void StartTimer () {
		srPreview.enabled = false;
		clockSound.Play();
        timerOn = true;
		// Update turns the arrow 90 degrees a second from here to 359, so the countdown lasts
		// about four seconds.
		arrowRotation = 0.1F;
		transClock.localPosition = new Vector3(0F, -4.3F, -2F);
	}

	void Update () {
	
		// gracePeriodTime counts down even with the flag off. The flag drops on the first frame
		// after the time runs out.
		if (gracePeriodTime > 0F) {
			gracePeriodTime = gracePeriodTime - Time.deltaTime;
		} else if (gracePeriod) {
			gracePeriod = false;
		}
	
		if ((playing)&&(timerOn)) {
            if (arrowRotation < 359F) {
                arrowRotation = arrowRotation + (Time.deltaTime * 90F);
                clockArrow.localRotation = Quaternion.Euler(new Vector3(0F, 0F, arrowRotation));
            } else {
                timerOn = false;
                clockArrow.localRotation = Quaternion.Euler(Vector3.zero);
				transClock.localPosition = new Vector3(0F, -25F, -2F);
                Touchdown();
				clockSound.Stop();
            }
        }
		
	}
	
}
