/*
 * xUnit tests that play the game through its scene and check the results. Each test starts by
 * deleting the saved prefs file, sending console output to a buffer and launching the scene. It
 * then sends text commands through GameScene.Command, or calls game statics directly. It checks
 * the components of named GameObjects and counts the exact lines the game prints. GameplayTests
 * follow the player's flows, and RuleTests check the numeric rules. Tests run one at a time
 * because they share the game's static state and the global console writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The game keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh game with nothing saved, through the example's scene and commands.
/// </summary>
public abstract class GameTest
{
	/// <summary>
	/// Printed once for each game over that does not show an interstitial, as the ad tests at the
	/// end expect.
	/// </summary>
	const string Banner = "BannerView shown: YOUR_BANNER_AD_UNIT_ID";
	/// <summary>
	/// xUnit builds a new instance for every test, so each test counts only the lines printed since
	/// its own setup.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// The prefs file is deleted and the console redirected before Launch, so the launch reads
	/// nothing saved and any lines it prints are counted.
	/// </summary>
	protected GameTest () {
		File.Delete("PlayerPrefs.txt");
		Console.SetOut(output);
		Launch();
	}

	/// <summary>
	/// A new launch; the statics that only a new process would clear are cleared.
	/// </summary>
	protected static void Launch () {
		// Reset by hand before the scene relaunches. A saved "premium" key still turns premium
		// back on at launch, as the purchase test shows.
		AdManager.premium = false;
		GooglePlayManager.connected = false;
		GameScene.Launch();
	}

	/// <summary>
	/// Commands run in order, and each "wait" adds its time to the time already waited, so "wait
	/// 0.35" then "wait 0.05" reaches a point 0.4 seconds on.
	/// </summary>
	protected static void Do (params string[] commands) {
		foreach (string command in commands) {
			GameScene.Command(command);
		}
	}

	/// <summary>
	/// Each piece is one press and one release. Ten pieces meet the starting goal of 10.
	/// </summary>
	protected static void Place (int pieces) {
		for (int i = 0; i < pieces; i++) {
			Do("press 1 1", "release");
		}
	}

	/// <summary>
	/// 0.5 seconds is enough for the game over screen, which appears between 0.35 and 0.4 seconds
	/// after a fall.
	/// </summary>
	protected static void LoseOne () {
		Place(1);
		Do("fall", "wait 0.5");
	}

	/// <summary>
	/// Names may be paths such as "Slot 1/Shape" when the same name appears under several parents.
	/// </summary>
	protected static T Get<T> (string name) {
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static string Text (string name) {
		return Get<TextMeshPro>(name).text;
	}

	protected static string Sprite (string name) {
		return Get<SpriteRenderer>(name).sprite.name;
	}

	protected static Vector3 Position (string name) {
		return GameObject.Find(name).transform.position;
	}

	/// <summary>
	/// The Game Over panel is moved to the origin when the game ends, so an x of exactly 0 marks
	/// the end.
	/// </summary>
	protected static bool GameOver => Position("Game Over").x == 0F;

	/// <summary>
	/// Flattens two levels: each child of Block Pools is a pool, and each pool's children are
	/// pieces, whether active or not.
	/// </summary>
	protected static IEnumerable<GameObject> Pieces () {
		return GameObject.Find("Block Pools").transform.Cast<Transform>().SelectMany(pool => pool.Cast<Transform>()).Select(piece => piece.gameObject);
	}

	/// <summary>
	/// The whole buffer is split again on every read, so counts always reflect everything printed
	/// so far.
	/// </summary>
	protected string[] Lines => output.ToString().Split(Environment.NewLine);

	protected int Count (string line) {
		return Lines.Count(printed => printed == line);
	}

	protected int Banners => Count(Banner);

	/// <summary>
	/// Any line with " shown: " counts, including "Leaderboard shown:", so tests that use Ads never
	/// open the leaderboard.
	/// </summary>
	protected string[] Ads => Lines.Where(line => line.Contains(" shown: ")).ToArray();
}

public class GameplayTests : GameTest
{
	[Fact]
	public void LaunchShowsTheSavedBestAndPlayMovesTheCamera () {
		Assert.Equal("0", Text("Score"));
		Assert.Equal("Goal: 10", Text("Goal"));
		Assert.Equal("0", Text("Menu Best"));
		Assert.Equal(("Box", "0.75\""), (Sprite("Slot 1/Shape"), Text("Slot 1/Size")));
		Assert.Equal(("Circle", "0.5\""), (Sprite("Slot 2/Shape"), Text("Slot 2/Size")));
		// Two slots to choose from plus the next shape, which moves into a slot once that slot's
		// piece is used.
		Assert.Equal(("Triangle-Right", "1.0\""), (Sprite("Shape Next"), Text("Size Next")));

		Do("click Play");
		Assert.Equal(new Vector3(0F, 0F, -10F), Camera.main.transform.position);

		// The saved best is only read at launch, hence the relaunch.
		PlayerPrefs.SetInt("best", 7);
		Launch();
		Assert.Equal("7", Text("Menu Best"));
	}

	[Fact]
	public void ClickingASlotSetsThePreview () {
		Do("click Play", "click Slot 2");
		Assert.Equal(Color.yellow, Get<SpriteRenderer>("Slot 2").color);
		Assert.Equal(Color.white, Get<SpriteRenderer>("Slot 1").color);
		SpriteRenderer preview = Get<SpriteRenderer>("Preview");
		Assert.Equal("Circle", preview.sprite.name);
		Assert.Equal(0.14F, preview.transform.localScale.x, 4);
		Assert.Equal((Color)new Color32(0, 150, 150, 90), preview.color);
	}

	[Fact]
	public void APressTakesATranslucentPieceAndTheReleaseDropsIt () {
		Do("click Play", "press 1 1");
		GameObject piece = GameScene.pressed;
		SpriteRenderer sr = piece.GetComponent<SpriteRenderer>();
		Assert.Equal("Box", sr.sprite.name);
		// Held piece scale is the slot size, 0.75, times the starting size multiplier, 0.30,
		// giving 0.225.
		Assert.Equal(0.75F * 0.30F, piece.transform.localScale.x, 4);
		Assert.Equal(new Color(0F, 1F, 0F, 0.4F), sr.color);
		Assert.False(piece.GetComponent<Rigidbody2D>().simulated);
		// A held piece is not simulated until it is released.
		Assert.Equal(1.45F, piece.transform.position.y, 4);

		Do("release");
		Assert.Equal(Color.green, sr.color);
		Assert.True(piece.GetComponent<Rigidbody2D>().simulated);
		Assert.True(piece.GetComponent<Collider2D>().enabled);
		Assert.Equal(("Triangle-Right", "1.0\""), (Sprite("Slot 1/Shape"), Text("Slot 1/Size")));
		Assert.Equal("Triangle-Right", Sprite("Preview"));
		Assert.Equal("1", Text("Total"));
		Assert.Contains(Sprite("Shape Next"), GameScene.Shapes);
	}

	[Fact]
	public void TheGoalTurnsTheClockThenTheScoreRises () {
		Do("click Play");
		Place(10);
		// Once the goal is met the clock rises into view and further presses take no piece.
		Assert.Equal(-4.3F, Position("Clock").y);
		Do("press 1 1");
		Assert.Null(GameScene.pressed);
		Assert.Equal("10", Text("Total"));
		Do("wait 2");
		// About half a turn at 2 seconds. Past 4.1 seconds the point is scored and the board is
		// cleared.
		Assert.InRange(GameObject.Find("Clock-Arrow").transform.localRotation.eulerAngles.z, 175F, 195F);

		Do("wait 2.1");
		Assert.Equal("1", Text("Score"));
		Assert.Equal("Goal: 11", Text("Goal"));
		Assert.Equal("Best: 1", Text("Best"));
		Assert.Equal("0", Text("Total"));
		Assert.Equal(-25F, Position("Clock").y);
		Assert.DoesNotContain(Pieces(), piece => piece.activeSelf);
		Assert.NotNull(GameObject.Find("Current Set"));
		Assert.Matches("^Background-[1-5]$", Sprite("Background"));
		Assert.Equal(1, Count("Score 1 reported to YOUR_LEADERBOARD_ID"));
	}

	[Fact]
	public void ALandingPieceSoundsAndReportsTheSavedBest () {
		PlayerPrefs.SetInt("best", 23);
		Launch();
		Do("click Play");
		Place(1);
		Do("hit");
		// Any one of four hit sounds may play.
		Assert.Contains(new[] { 1, 2, 3, 4 }, hit => Get<AudioSource>("Hit-" + hit + " Sound").isPlaying);
		Assert.Equal(1, Count("Score 23 reported to YOUR_LEADERBOARD_ID"));
		Assert.Equal(1, Count("Progress 100 reported to YOUR_ACHIEVEMENT_ID_20"));
		Assert.Equal(0, Count("Progress 100 reported to YOUR_ACHIEVEMENT_ID_10"));
	}

	[Fact]
	public void AFallEndsTheGameAfterTheShake () {
		Do("click Play");
		Place(10);
		Do("wait 4.1");
		Place(1);
		Do("fall");
		Assert.False(GameScene.dropped.activeSelf);
		Assert.True(Camera.main.GetComponent<Animation>().isPlaying);
		Assert.True(Get<AudioSource>("Die Sound").isPlaying);
		Assert.True(Get<Animation>("Game Over Logo").isPlaying);
		// The scene's one explosion is placed at y -7 for the fall.
		Assert.Equal(-7F, Position("Die Explosion Pool/Die Explosion").y);

		Do("wait 0.35");
		Assert.False(GameOver);
		Do("wait 0.05");
		Assert.Equal(Vector3.zero, Position("Game Over"));
		Assert.Equal(("1", "1"), (Text("Game Over Score"), Text("Game Over Best")));
		Assert.Equal(1, PlayerPrefs.GetInt("best"));
		Assert.Equal(1, Banners);
	}

	[Fact]
	public void AContinueResumesOnceWithAGracePeriod () {
		// A continue plays one rewarded video and disables its button. A loss within the next 3
		// seconds is ignored, and a later loss ends the game for good. Sending Execute directly
		// skips the disabled collider, shows the Not marker and plays no second video.
		Do("click Play");
		LoseOne();
		Do("click Game Over/Game Over Continue");
		Assert.Equal(1, Count("RewardBasedVideoAd shown: YOUR_REWARDED_VIDEO_AD_UNIT_ID"));
		Assert.False(GameOver);
		Assert.Equal(Color.gray, Get<SpriteRenderer>("Game Over Continue").color);
		Assert.False(Get<Collider2D>("Game Over Continue").enabled);

		LoseOne();
		Assert.False(GameOver);

		Do("wait 3");
		LoseOne();
		Assert.True(GameOver);
		GameObject.Find("Game Over Continue").SendMessage("Execute");
		Assert.True(Get<MeshRenderer>("Game Over Not").enabled);
		Assert.True(GameOver);
		Assert.Equal(1, Count("RewardBasedVideoAd shown: YOUR_REWARDED_VIDEO_AD_UNIT_ID"));
	}

	[Fact]
	public void AContinueWithoutAVideoShowsTheNotMarker () {
		Do("click Play");
		LoseOne();
		// Replaces the game's video object with a new one. The Not marker then appears between 2.9
		// and 3.1 seconds after the click.
		AdManager.adVideo = new RewardBasedVideoAd();
		Do("click Game Over Continue", "wait 2.9");
		Assert.False(Get<MeshRenderer>("Game Over Not").enabled);
		Do("wait 0.2");
		Assert.True(Get<MeshRenderer>("Game Over Not").enabled);
		Assert.True(GameOver);
	}

	[Fact]
	public void RetryResetsEverything () {
		Do("click Play");
		// Eight points narrow the platform to 0.58, and the slot shape is then shrunk by hand, so
		// Retry must restore both values.
		for (int score = 1; score <= 8; score++) {
			GameManager.Touchdown();
		}
		LoseOne();
		Do("click Game Over Continue", "wait 3");
		LoseOne();
		GameObject.Find("Slot 1/Shape").transform.localScale = new Vector3(0.15F, 0.15F, 1F);
		int hidden = Count("BannerView hidden: YOUR_BANNER_AD_UNIT_ID");

		Do("click Retry");
		Assert.False(GameOver);
		Assert.Equal(hidden + 1, Count("BannerView hidden: YOUR_BANNER_AD_UNIT_ID"));
		Assert.Equal(("0", "Goal: 10", "0"), (Text("Score"), Text("Goal"), Text("Total")));
		Assert.Null(GameObject.Find("Current Set"));
		Assert.Equal(Color.white, Get<SpriteRenderer>("Game Over Continue").color);
		Assert.True(Get<Collider2D>("Game Over Continue").enabled);
		Assert.Equal(0.6F, GameObject.Find("Platform").transform.localScale.x);
		Assert.Equal(0.30F, GameObject.Find("Slot 1/Shape").transform.localScale.x);
		Do("press 1 1");
		Assert.Equal(0.75F * 0.30F, GameScene.pressed.transform.localScale.x, 4);
	}

	[Fact]
	public void TheFirstGameStepsThroughTheHints () {
		// Six hint renderers. The hints step after the first piece, the sixth piece, and the wait
		// after the goal. The "tutorial" key is saved only when the next piece lands, and later
		// launches show no hints.
		bool[] Hints () => Enumerable.Range(1, 6).Select(hint => Get<MeshRenderer>("Tutorial " + hint).enabled).ToArray();
		Assert.Equal(new[] { true, true, false, false, false, false }, Hints());
		Do("click Play");
		Place(1);
		Assert.Equal(new[] { false, false, true, true, false, false }, Hints());
		Place(5);
		Assert.Equal(new[] { false, false, false, false, true, false }, Hints());
		Place(4);
		Do("wait 4.1");
		Assert.Equal(new[] { false, false, false, false, false, true }, Hints());
		Assert.False(PlayerPrefs.HasKey("tutorial"));
		Place(1);
		Assert.DoesNotContain(true, Hints());
		Assert.True(PlayerPrefs.HasKey("tutorial"));

		Launch();
		Assert.DoesNotContain(true, Hints());
	}

	[Fact]
	public void AButtonTintsWhilePressedAndExecutesOnRelease () {
		GameObject play = GameObject.Find("Play");
		// Holding the button tints it to half red without acting. The release runs Play, moving
		// the camera from x -25 to 0, and the tint fades back within 0.5 seconds.
		play.SendMessage("OnMouseDown");
		Do("wait 0.5");
		Assert.Equal(0.5F, play.GetComponent<SpriteRenderer>().color.r, 3);
		Assert.Equal(-25F, Camera.main.transform.position.x);

		play.SendMessage("OnMouseUp");
		Assert.Equal(0F, Camera.main.transform.position.x);
		Assert.True(Get<AudioSource>("Press Sound").isPlaying);
		Do("wait 0.5");
		Assert.Equal(1F, play.GetComponent<SpriteRenderer>().color.r, 3);
	}

	[Fact]
	public void NoAdsStaysUnpaidUntilAPurchaseIsProcessed () {
		Do("click Menu Box/Misc/No Ads");
		// No Ads opens the purchase panel. Cancel and a declined Buy both send it back to (0, 25,
		// -3) without granting premium.
		Assert.Equal(new Vector3(-25F, 0F, -6F), Position("Purchase"));
		Do("click Cancel");
		Assert.Equal(new Vector3(0F, 25F, -3F), Position("Purchase"));
		Do("click Menu Box/Misc/No Ads", "click Buy");
		Assert.Equal(new Vector3(0F, 25F, -3F), Position("Purchase"));
		Assert.Equal(1, Count("OnPurchaseFailed: FAIL. Product: 'no_ads', PurchaseFailureReason: PaymentDeclined"));
		Assert.False(AdManager.premium);
		Assert.False(PlayerPrefs.HasKey("premium"));

		Camera.main.GetComponent<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product("no_ads")));
		// The purchase takes effect one update later: premium is set, the key is saved, and all
		// three buttons are greyed out.
		Do("wait 0");
		Assert.True(AdManager.premium);
		Assert.True(PlayerPrefs.HasKey("premium"));
		foreach (string button in new[] { "Menu Box/Misc/No Ads", "Game Over Box/Misc/No Ads", "Buy" }) {
			Assert.Equal(Color.gray, Get<SpriteRenderer>(button).color);
			Assert.False(Get<Collider2D>(button).enabled);
		}

		Do("click Play");
		// Five game overs would include an interstitial on the fifth, yet no ad line is printed at
		// all.
		for (int gameOver = 1; gameOver <= 5; gameOver++) {
			LoseOne();
			Assert.True(GameOver);
			Do("click Retry");
		}
		Assert.Empty(Ads);

		Launch();
		Assert.True(AdManager.premium);
	}

	[Fact]
	public void GooglePlaySignsInAndItsButtonsOpenItsScreens () {
		// Sign-in happens during launch, with no command needed.
		Assert.True(GooglePlayManager.connected);
		Do("click Leaderboard", "click Achievements");
		Assert.Equal(1, Count("Leaderboard shown: YOUR_LEADERBOARD_ID"));
		Assert.Equal(1, Count("Achievements shown"));
	}

	[Fact]
	public void PooledEffectsReturnToTheirPools () {
		Do("click Play");
		Place(1);
		Do("fall");
		GameObject explosion = GameObject.Find("Die Explosion Pool/Die Explosion");
		// The scene's explosion turns itself off between 0.9 and 1.1 seconds.
		Do("wait 0.9");
		Assert.True(explosion.activeSelf);
		Do("wait 0.2");
		Assert.False(explosion.activeSelf);

		// A pool built by hand hands out its inactive children in order. TimedDisable turns its
		// object off after DisableTime, while DieExplosion stays active past 0.6 seconds and is
		// off by 2.1.
		EZObjectPool pool = new GameObject("Effects").AddComponent<EZObjectPool>();
		GameObject timed = new GameObject("Timed");
		timed.transform.parent = pool.transform;
		timed.AddComponent<TimedDisable>().DisableTime = 0.5F;
		timed.SetActive(false);
		GameObject exploded = new GameObject("Exploded");
		exploded.transform.parent = pool.transform;
		exploded.AddComponent<DieExplosion>();
		exploded.SetActive(false);
		Assert.Same(timed, pool.TryGetNextObject(Vector3.zero, Quaternion.identity));
		Assert.Same(exploded, pool.TryGetNextObject(Vector3.zero, Quaternion.identity));
		Do("wait 0.6");
		Assert.False(timed.activeSelf);
		Assert.True(exploded.activeSelf);
		Do("wait 1.5");
		Assert.False(exploded.activeSelf);
	}

	[Fact]
	public void RestoringPurchasesIsNotSupportedHere () {
		Camera.main.GetComponent<Purchaser>().RestorePurchases();
		Assert.Equal(1, Count("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer"));
	}
}

public class RuleTests : GameTest
{
	[Fact]
	public void TheGoalRisesEachPointToTenThenEverySecondUpTo25AndPiecesShrinkInTiers () {
		Do("click Play");
		// rounds[0] is the state before any point and rounds[n] the state after n points. The goal
		// is 10+n up to n=10, then rises every second point (21 at 12) and caps at 25. The
		// multiplier is 0.30 through 5 points, 0.275 from 6 and 0.25 from 12.
		var rounds = new List<(int goal, float multiplier)> { (GameManager.goal, Spawner.sizeMultiplier) };
		for (int score = 1; score <= 30; score++) {
			GameManager.Touchdown();
			rounds.Add((GameManager.goal, Spawner.sizeMultiplier));
		}
		Assert.Equal((15, 0.30F), rounds[5]);
		Assert.Equal((16, 0.275F), rounds[6]);
		Assert.Equal((20, 0.275F), rounds[10]);
		Assert.Equal((20, 0.275F), rounds[11]);
		Assert.Equal((21, 0.25F), rounds[12]);
		Assert.Equal((25, 0.25F), rounds[20]);
		Assert.Equal((25, 0.25F), rounds[30]);
		Assert.Equal("Goal: 25", Text("Goal"));
		Assert.Equal(1, Count("Progress 100 reported to YOUR_ACHIEVEMENT_ID_10"));
		Assert.Equal(1, Count("Progress 100 reported to YOUR_ACHIEVEMENT_ID_30"));
	}

	[Fact]
	public void ThePlatformNarrowsEveryFourthPointWhileWiderThan048 () {
		Do("click Play");
		// Every fourth point takes 0.01 off the width (0.59 at 4, 0.58 at 8). Twelve steps give
		// about 0.48 at 48, and float rounding decides whether a thirteenth step to 0.47 comes at
		// 52. The range accepts either value, and nothing changes after 52.
		var widths = new List<float> { 0.6F };
		for (int score = 1; score <= 60; score++) {
			GameManager.Touchdown();
			widths.Add(GameObject.Find("Platform").transform.localScale.x);
		}
		Assert.Equal(0.6F, widths[3]);
		Assert.Equal(0.59F, widths[4], 4);
		Assert.Equal(0.59F, widths[7], 4);
		Assert.Equal(0.58F, widths[8], 4);
		Assert.InRange(widths[60], 0.469F, 0.481F);
		Assert.Equal(widths[52], widths[60]);
	}

	[Fact]
	public void SetsComeFromTheFirst15UnderTenAndDoNotRepeatUntilRefilled () {
		// Takes the number after "Set " in the set's name.
		int Take () => int.Parse(GameManager.TakeSet().name.Substring("Set ".Length));
		List<int> taken = Enumerable.Range(0, 9).Select(_ => Take()).ToList();
		Assert.All(taken, set => Assert.InRange(set, 1, 15));
		GameManager.score = 10;
		// From score 10, sets 1 to 46 are allowed. Together with the first nine, these 37 take
		// each set exactly once, and the 47th take draws from a refilled pool.
		taken.AddRange(Enumerable.Range(0, 37).Select(_ => Take()));
		Assert.Equal(Enumerable.Range(1, 46), taken.OrderBy(set => set));
		Assert.InRange(Take(), 1, 46);
	}

	[Fact]
	public void EveryFifthGameOverShowsAnInterstitialAndTheOthersABanner () {
		Do("click Play");
		for (int gameOver = 1; gameOver <= 10; gameOver++) {
			LoseOne();
			Do("click Retry");
		}
		// Game overs 5 and 10 show an interstitial, and all the others show a banner, in that
		// order.
		string[] expected = Enumerable.Range(1, 10).Select(gameOver => gameOver % 5 == 0
			? "InterstitialAd shown: YOUR_INTERSTITIAL_AD_UNIT_ID" : "BannerView shown: YOUR_BANNER_AD_UNIT_ID").ToArray();
		Assert.Equal(expected, Ads);
	}

	[Fact]
	public void APieceSoundsAtMostEightTimesAndNotTwiceWithin015s () {
		Do("click Play");
		Place(1);
		for (int hit = 0; hit < 10; hit++) {
			Do("hit", "wait 0.2");
		}
		// Each sounded landing also reports the score, so these lines count sounds: ten hits 0.2
		// seconds apart give eight. On a new piece, a repeat hit and one 0.05 seconds later add
		// nothing, so the count rises by only one.
		Assert.Equal(8, Count("Score 0 reported to YOUR_LEADERBOARD_ID"));
		Place(1);
		Do("hit", "hit", "wait 0.05", "hit");
		Assert.Equal(9, Count("Score 0 reported to YOUR_LEADERBOARD_ID"));
	}

	[Fact]
	public void PiecesFallingTogetherEndTheGameOnce () {
		Do("click Play");
		Place(3);
		// Three pieces dropped below the board together still give one game over, one banner and a
		// single interstitial count.
		foreach (GameObject piece in Pieces().Where(piece => piece.activeSelf)) {
			piece.transform.position = new Vector3(0F, -6F, 0F);
		}
		Do("wait 0.5");
		Assert.True(GameOver);
		Assert.Equal(1, Banners);
		Assert.Equal(1, GameManager.adInterstitialCounter);
	}
}
