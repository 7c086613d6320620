// Stand-in for Google Mobile Ads' AppLovin mediation adapter, GoogleMobileAds.Api.Mediation.AppLovin (SDK not available).
namespace GoogleMobileAds.Api.Mediation.AppLovin
{
	public class AppLovin
	{
		public static void Initialize()
		{
			UnityEngine.Debug.Log("[Ads] AppLovin mediation initialized");
		}
	}
}
