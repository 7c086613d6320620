// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.BannerView (SDK not available): loads a frame later, prints each step.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView : AdBase
	{
		readonly string unitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("banner")
		{
			unitId = adUnitId;
			Debug.Log("[Ads] banner created (" + unitId + ", " + adSize + ", " + position + ")");
		}

		public void LoadAd(AdRequest request)
		{
			Load(request, unitId);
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
