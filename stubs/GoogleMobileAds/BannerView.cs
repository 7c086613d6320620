// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.BannerView (SDK not available): loads a frame later, prints each step.
using System;
using UnityEngine;

#pragma warning disable 0067 // OnAdLeavingApplication: nobody taps a stand-in ad
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		readonly string unitId;
		bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			unitId = adUnitId;
			Debug.Log("[Ads] banner created (" + unitId + ", " + adSize + ", " + position + ")");
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("[Ads] banner request (" + unitId + ") " + request);
			AdFrames.Next(() =>
			{
				if (destroyed)
					return;
				if (string.IsNullOrEmpty(unitId))
				{
					Debug.Log("[Ads] banner failed to load: invalid unit id");
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "invalid unit id" });
					return;
				}
				Debug.Log("[Ads] banner loaded");
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			Debug.Log("[Ads] banner shown");
		}

		public void Hide()
		{
			Debug.Log("[Ads] banner hidden");
		}

		public void Destroy()
		{
			destroyed = true;
			Debug.Log("[Ads] banner destroyed");
		}
	}
}
