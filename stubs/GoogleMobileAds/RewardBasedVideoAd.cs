// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.RewardBasedVideoAd (SDK not available): loads a frame later; a show opens, rewards, closes.
using System;
using UnityEngine;

#pragma warning disable 0067 // OnAdLeavingApplication: nobody taps a stand-in ad
namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		static RewardBasedVideoAd()
		{
			Engine.Resetting += () => Instance = new RewardBasedVideoAd();
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;
		public event EventHandler<Reward> OnAdRewarded;

		bool loaded;

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log("[Ads] video request (" + adUnitId + ") " + request);
			AdFrames.Next(() =>
			{
				if (string.IsNullOrEmpty(adUnitId))
				{
					Debug.Log("[Ads] video failed to load: invalid unit id");
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "invalid unit id" });
					return;
				}
				loaded = true;
				Debug.Log("[Ads] video loaded");
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
			{
				Debug.Log("[Ads] video not ready");
				return;
			}
			loaded = false;
			AdFrames.Next(() =>
			{
				Debug.Log("[Ads] video opening");
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				AdFrames.Next(() =>
				{
					Debug.Log("[Ads] video rewarded: 1 coins");
					if (OnAdRewarded != null)
						OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
					AdFrames.Next(() =>
					{
						Debug.Log("[Ads] video closed");
						if (OnAdClosed != null)
							OnAdClosed(this, EventArgs.Empty);
					});
				});
			});
		}

		public string MediationAdapterClassName()
		{
			return "com.google.ads.mediation.admob.AdMobAdapter";
		}
	}
}
