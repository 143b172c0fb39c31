// Stand-in for Google Mobile Ads, an ad service that can't be had here: an ad that is shown prints
// one line naming it and its unit id.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () {
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top }

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		protected readonly string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			loaded = true;
		}

		public void Show () {
			if (loaded) {
				Console.WriteLine(GetType().Name + " shown: " + adUnitId);
			}
		}
	}

	public class BannerView : InterstitialAd
	{
		public BannerView (string adUnitId, AdSize size, AdPosition position) : base(adUnitId) { }

		public void Hide () {
			Console.WriteLine("BannerView hidden: " + adUnitId);
		}
	}

	/// <summary>
	/// A loaded video, once shown, is watched through: it rewards the viewer and must be loaded again.
	/// Showing an unloaded one does nothing.
	/// </summary>
	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

#pragma warning disable CS0067 // No load fails here.
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
		public event EventHandler<Reward> OnAdRewarded;

		string adUnitId;

		public void LoadAd (AdRequest request, string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void Show () {
			if (adUnitId != null) {
				Console.WriteLine("RewardBasedVideoAd shown: " + adUnitId);
				adUnitId = null;
				OnAdRewarded?.Invoke(this, new Reward());
			}
		}
	}
}
