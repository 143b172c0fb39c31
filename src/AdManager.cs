/*
 * Creates the banner, interstitial and rewarded-video ads once in Awake and keeps them in static
 * fields, so game code can load and show them without a reference. GameManager.Retry calls LoadAds
 * at the start of every game. GameManager.Die shows the banner or the interstitial, and the
 * continue button shows the video. A failed video load or a granted reward reaches GameManager
 * through the two static handlers.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

	/// <summary>
	/// Set only from whether the "premium" key exists, whatever its value. It blocks ShowBanner and
	/// ShowInterstitial but not ShowVideo.
	/// </summary>
	public static bool premium;
	public static string bannerID;
	public static string interstitialID;
	public static string videoID;
	public static BannerView adBanner;
	public static InterstitialAd adInterstitial;
	public static RewardBasedVideoAd adVideo;
	public static AdRequest request;
	
	void Awake () {
	
		if (PlayerPrefs.HasKey("premium")) {
			premium = true;
		}
		
		bannerID = "YOUR_BANNER_AD_UNIT_ID";
		interstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		videoID = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
		
		adBanner = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Top);
		adInterstitial = new InterstitialAd(interstitialID);
		adVideo = RewardBasedVideoAd.Instance;
		request = new AdRequest.Builder().Build();
		
		// The banner stays hidden after creation and loading until ShowBanner is called at game
		// over.
		adBanner.Hide();
		
	}
	
	public static void LoadAds () {
	
		adBanner.LoadAd(request);
		adInterstitial.LoadAd(request);
		adVideo.LoadAd(request, videoID);
		
		// Retry calls this every game, so the handlers are removed first to be added only once.
		adVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
		adVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
		adVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        adVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		
	}
	
	public static void ShowBanner () {
		if (!premium) {
			adBanner.Show();
		}
	}
	
	public static void ShowInterstitial () {
		if (!premium) {
			adInterstitial.Show();
		}
	}
	
	public static void ShowVideo () {
		adVideo.Show();
	}
	
	public static void FailToLoad () {
		GameManager.mrNot.enabled = true;
	}
	
	public static void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
		FailToLoad();
    }

    public static void HandleRewardBasedVideoRewarded (object sender, Reward args) {
		GameManager.Continue();
	   	ContinueAd.showed = true;
    }
	
}
