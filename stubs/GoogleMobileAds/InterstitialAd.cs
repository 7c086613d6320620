// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.InterstitialAd (SDK not available): loads a frame later; a show opens, then closes.
using System;
using UnityEngine;

#pragma warning disable 0067 // OnAdLeavingApplication: nobody taps a stand-in ad
namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		readonly string unitId;
		bool loaded;
		bool destroyed;

		public InterstitialAd(string adUnitId)
		{
			unitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[Ads] interstitial request (" + unitId + ") " + request);
			AdFrames.Next(() =>
			{
				if (destroyed)
					return;
				if (string.IsNullOrEmpty(unitId))
				{
					Debug.Log("[Ads] interstitial failed to load: invalid unit id");
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "invalid unit id" });
					return;
				}
				loaded = true;
				Debug.Log("[Ads] interstitial loaded");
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
			if (!loaded || destroyed)
			{
				Debug.Log("[Ads] interstitial not ready");
				return;
			}
			loaded = false;
			AdFrames.Next(() =>
			{
				Debug.Log("[Ads] interstitial opening");
				if (OnAdOpening != null)
					OnAdOpening(this, EventArgs.Empty);
				AdFrames.Next(() =>
				{
					Debug.Log("[Ads] interstitial closed");
					if (OnAdClosed != null)
						OnAdClosed(this, EventArgs.Empty);
				});
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
