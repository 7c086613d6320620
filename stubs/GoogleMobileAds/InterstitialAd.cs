// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.InterstitialAd (SDK not available): loads a frame later; a show opens, then closes.
namespace GoogleMobileAds.Api
{
	public class InterstitialAd : AdBase
	{
		readonly string unitId;

		public InterstitialAd(string adUnitId) : base("interstitial")
		{
			unitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Load(request, unitId);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Play(null);
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
