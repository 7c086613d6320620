// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.RewardBasedVideoAd (SDK not available): loads a frame later; a show opens, rewards, closes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd : AdBase
	{
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

		static RewardBasedVideoAd()
		{
			Engine.Resetting += () => Instance = new RewardBasedVideoAd();
		}

		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() : base("video")
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Load(request, adUnitId);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			// Rewards a fixed 1 "coins" here, unlike the real SDK, which takes the reward type and
			// amount from the ad unit.
			Play(() =>
			{
				Debug.Log("[Ads] video rewarded: 1 coins");
				if (OnAdRewarded != null)
					OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
			});
		}

		public string MediationAdapterClassName()
		{
			return "com.google.ads.mediation.admob.AdMobAdapter";
		}
	}
}
