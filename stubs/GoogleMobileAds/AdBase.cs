// Stand-in plumbing shared by Google Mobile Ads' BannerView, InterstitialAd and RewardBasedVideoAd (SDK not available): the ad events, a load answered a frame later, a show over the next frames.
using System;
using UnityEngine;

#pragma warning disable 0067 // OnAdLeavingApplication: nobody taps a stand-in ad
namespace GoogleMobileAds.Api
{
	public abstract class AdBase
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		readonly string kind;
		private protected bool loaded;
		private protected bool destroyed;

		private protected AdBase(string kind)
		{
			this.kind = kind;
		}

		private protected void Load(AdRequest request, string unitId)
		{
			Debug.Log("[Ads] " + kind + " request (" + unitId + ") " + request);
			Engine.NextFrame(() =>
			{
				if (destroyed)
					return;
				if (string.IsNullOrEmpty(unitId))
				{
					Debug.Log("[Ads] " + kind + " failed to load: invalid unit id");
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "invalid unit id" });
					return;
				}
				loaded = true;
				Raise("loaded", OnAdLoaded);
			});
		}

		// Opens the loaded ad on the next frame, then (a frame after each) the reward, if any, and the close.
		private protected void Play(Action reward)
		{
			if (!loaded || destroyed)
			{
				Debug.Log("[Ads] " + kind + " not ready");
				return;
			}
			loaded = false;
			Action close = () => Raise("closed", OnAdClosed);
			Engine.NextFrame(() =>
			{
				Raise("opening", OnAdOpening);
				Engine.NextFrame(reward == null ? close : () => { reward(); Engine.NextFrame(close); });
			});
		}

		void Raise(string what, EventHandler<EventArgs> handler)
		{
			Debug.Log("[Ads] " + kind + " " + what);
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
