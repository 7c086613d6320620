/*
 * Central static configuration holding build flags, store identifiers, service endpoints, dialog
 * text, and ad and billing settings. Most members are static readonly and are set once, in
 * declaration order, when the class is first used. Several are built from earlier fields, mainly
 * Sku, so a derived field placed above its source would read null or false. AppVersion and
 * BuildNumber stay writable and are overwritten by SetPlatformValues, while EnableOGAd reads
 * remote config on every access.
 */
#pragma warning disable 1591 // disable warning for missing API documentation

using UnityEngine;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;


public class OGKey {

	/// <summary>
	/// Writable, but AndroidPackageName reads it only once during type initialization, so a later
	/// change leaves that name as first computed.
	/// </summary>
	public static bool IsDemo = false;
	/// <summary>
	/// Only its initializer value reaches AppShortNameOnDevice: false gives "Ping Pong King" and
	/// true gives Sku. Any runtime assignment comes after type initialization and leaves that name
	/// unchanged.
	/// </summary>
	public static bool IsDevMode = false;

//=============================================================================
// COMMON
	public static readonly int GameFps = 60;

	public static bool IsPortrait = true;
	
	public static readonly bool EnableAllTech = true;
	public static readonly bool EnableTechLogs = false;

	/// <summary>
	/// Base token for IOSBundleID, AndroidPackageName, DeepLinkScheme, OGRemoteSku and
	/// OGCrossSellPriorityKey, and for AppShortNameOnDevice in dev mode. Changing it changes all of
	/// them.
	/// </summary>
	public static readonly string Sku = "tablefull";

	public static readonly string AppShortNameOnDevice = OGKey.IsDevMode ? OGKey.Sku : "Ping Pong King";

	/// <summary>
	/// Fixed prefix plus Sku; unlike AndroidPackageName it does not depend on IsDemo.
	/// </summary>
	public static readonly string IOSBundleID = "com.rentelor." + OGKey.Sku;
	public static readonly string AppStoreTitle = "I'm Ping Pong King";

	public static readonly string ProjectVersionCode = "u2";
	public static readonly int GameDBClassVersionNum = 1;
//=============================================================================
// IOS
	// While project is in IOS mode, this is required strings
	public static readonly string IOSAppVersion = "2.0";
	/// <summary>
	/// On iOS, SetPlatformValues copies this into BuildNumber and IOSAppVersion into AppVersion.
	/// </summary>
	public static readonly int IOSBuildNumber = 5;
	/// <summary>
	/// Both iTunes links below are built from this once, during type initialization.
	/// </summary>
	public static readonly string IOSAppID = "YOUR_IOS_APP_ID";
	/// <summary>
	/// Zero-padded to four digits in DeepLinkSchemeIOS9Index.
	/// </summary>
	public static readonly int IOSDeepLinkSchemeIndex = 9;

//=============================================================================
// ANDROID
	public static readonly string AndroidAppVersion = "2.4";
	/// <summary>
	/// Copied into BuildNumber on Android. AndroidAppVersion above is also the value that
	/// RemoteConfig.InReview looks for in its brace list.
	/// </summary>
	public static readonly int AndroidBuildNumber = 8;
	
//=============================================================================
// SERVER

	public static readonly string OGServerApiPath = "https://ogserver.example/api/v4";

	public static readonly string OGServerApiKey = "YOUR_OG_SERVER_API_KEY";

	public static readonly string NoInternetTitle = "Unable to Connect to Internet";
	public static readonly string NoInternetMessage = "Sorry, we are unable to connect you to the internet for now. Please check your internet connection and try again later.";
	public static readonly string NoInternetPositiveButton = "OK";

	//if there is no remote config setup, make sure there is one consistent static variable that is similar to all project
	public static readonly string OGRemoteSku = OGKey.Sku;
	/// <summary>
	/// Like OGRemoteSku, this takes the earlier field's string as it stands during type
	/// initialization.
	/// </summary>
	public static readonly string OGRemoteServerPath = OGKey.OGServerApiPath;

	/// <summary>
	/// If this is true, all GameDB will be stored as GameDB.xml instead of GameDB.json which might be better for debugging
	/// </summary>
	public static readonly bool OGDatastoreSaveAsXml = false;

	public static readonly bool EnableOGDatastoreCountLog = false;
	
//=============================================================================
// TUNER
	public static readonly bool EnableOGTuner = false;

//=============================================================================
// ANALYTICS
	public static readonly bool EnableOGAnalytics = true;
	public static readonly bool EnableSamplingUser = false;
	public static readonly string OGAnalyticsUrl = "https://oganalytics.example";
	public static readonly string OGAnalyticsApiKey = "YOUR_OG_ANALYTICS_API_KEY";

//=============================================================================
// GEOIP (THIRD PARTY)
	public static readonly bool EnableOGGeoip = true;
	public static readonly string OGGeoipUrl = "https://geoip.maxmind.com/geoip/v2.1/country/me";
	public static readonly string OGGeoipUserID = "YOUR_GEOIP_USER_ID";
	public static readonly string OGGeoipLicenseKey = "YOUR_GEOIP_LICENSE_KEY";


//=============================================================================
// FACEBOOK (THIRD PARTY)
	public static readonly bool EnableOGFacebook = true;
	public static readonly string FacebookAppID = "YOUR_FACEBOOK_APP_ID"; 
	public static readonly string FacebookAppNamespace = "YOUR_FACEBOOK_APP_NAMESPACE";

//=============================================================================
// CRASHLYTICS (THIRD PARTY)
	public static readonly bool EnableOGCrashlytics = true;

//=============================================================================
// ADS
	public static bool EnableOGAd { get { return TechMgr.Remote.Config.EnableOGAdAndroid; } }
	
	// ADMOB (THIRD PARTY)
	public static readonly bool OGAdEnabledSmartBanner = false;
	
		public static readonly string OGAdIOSAdmobBannerID = "ca-app-pub-";
		public static readonly string OGAdIOSAdmobInterstitialID = "YOUR_IOS_ADMOB_INTERSTITIAL_ID";
		public static readonly string OGAdIOSAdmobVideoID = "ca-app-pub-";

		public static readonly string OGAdAndroidAdmobBannerID = "ca-app-pub-";
		public static readonly string OGAdAndroidAdmobInterstitialID = "YOUR_ANDROID_ADMOB_INTERSTITIAL_ID";
		public static readonly string OGAdAndroidAdmobVideoID = "YOUR_ANDROID_ADMOB_VIDEO_ID";
	
	// Applovin (THIRD PARTY)
	public static readonly string OGAdAppLovinSDKKey = "";
	
	// Common
	public static readonly AdPosition OGAdBannerPosition = AdPosition.Bottom;
	/// <summary>
	/// AdSize takes width then height, so this is 300 by 100.
	/// </summary>
	public static readonly AdSize OGAdNativeSize = new AdSize(300, 100);
	public static readonly AdPosition OGAdNativePosition = AdPosition.Bottom;

	/// <summary>
	/// Chooses from three Screen.height bands: 720 or more gives 90, 400 to 719 gives 50, and below
	/// 400 gives 32. For example, a screen 1080 high yields 90 and one 480 high yields 50. It is
	/// recomputed on each read, so it follows screen changes.
	/// </summary>
	public static float OGAdBannerHeight {
		get { 
			if(Screen.height >= 720){
				return 90;
			}else if(Screen.height >= 400 && Screen.height < 720){
				return 50;
			}else {
				return 32;
			}
		}
	}
	
//=============================================================================
// CROSS SELL
	public static readonly bool EnableOGCrossSell = true;
	/// <summary>
	/// Same string as Sku.
	/// </summary>
	public static readonly string OGCrossSellPriorityKey = OGKey.Sku;

//=============================================================================
// RATE US
	public static readonly bool EnableOGRateUs = true;
	
	// Use this for Incent
	public static readonly string OGRateUsAskTitleIncent = "One Time Offer";
	/// <summary>
	/// The Incent texts contain a {0} slot for the coin count, so they need a string.Format-style
	/// call with one argument, or the braces show as written.
	/// </summary>
	public static readonly string OGRateUsAskMessageIncent = "Rate Us 5★ and get {0} FREE coins instantly!\n\nOffer limited to this prompt only";
	public static readonly string OGRateUsThankTitleIncent = "{0} Free Coins";
	public static readonly string OGRateUsThankMessageIncent = "Thank you for your kind rating! We have added {0} free coins for you.";
	
	// Use this for NonIncent
	public static readonly string OGRateUsAskTitleNonIncent = "Love This Game?";
	/// <summary>
	/// The NonIncent and Non5Star texts have no format slot. RemoteConfig.OGRateUsMode defaults to
	/// "Non5Star", the same word as the last set's suffix.
	/// </summary>
	public static readonly string OGRateUsAskMessageNonIncent = "Rate us 5★, please?  :)";
	public static readonly string OGRateUsThankTitleNonIncent = "Greatly Appreciated!";
	public static readonly string OGRateUsThankMessageNonIncent = "Thank you for your kind rating!";

	// Use this for Non5Star
	public static readonly string OGRateUsAskTitleNon5Star = "Love This Game?";
	public static readonly string OGRateUsAskMessageNon5Star = "Rate us, please?  :)";
	public static readonly string OGRateUsThankTitleNon5Star = "Greatly Appreciated!";
	public static readonly string OGRateUsThankMessageNon5Star = "Thank you for your kind rating!";
	
//=============================================================================
// BILLING (THIRD PARTY)
	public static readonly bool EnableOGBilling = true;
	
	// ANDROID - IAP
	public static readonly string OGIapAndroidInAppBillingBase64EncodedRSAPublicKey = "";

	// ANDROID/IOS - IAP
	public static System.Collections.Generic.List<OGBillingProductData> OGBillingProductDataList = new System.Collections.Generic.List<OGBillingProductData>{
		new OGBillingProductData(){ ID = "tablefull_remove_ads", ProductType = ProductType.NonConsumable, PriceString = "USD1.99" },
	};
	
//=============================================================================
// PROMOTION
	public static readonly bool EnableOGPromotion = false;
	
//=============================================================================
// CLOUD
	public static readonly bool EnableOGCloudData = false;

//=============================================================================
// GOOGLEANALYTICS (THIRD PARTY)
	public static readonly bool EnableOGGoogleAnalytics = true;
//-----------------------------------------------------------------------------

	public static string AppVersion = "1.0";
	/// <summary>
	/// Starts at 1, with AppVersion at "1.0". SetPlatformValues replaces both on iOS or Android and
	/// leaves them as they are on any other platform, so read them only after that call.
	/// </summary>
	public static int BuildNumber = 1;
	
	/// <summary>
	/// Computed once from IsDemo's initializer value (false here), choosing one of two fixed
	/// prefixes to put before Sku.
	/// </summary>
	public static readonly string AndroidPackageName = !OGKey.IsDemo ? "com.rentelor." + OGKey.Sku : "com.norteren." + OGKey.Sku;
	/// <summary>
	/// Equal to AndroidPackageName.
	/// </summary>
	public static readonly string BundleID = AndroidPackageName;

	/// <summary>
	/// Fixed prefix joined to Sku with no separator.
	/// </summary>
	public static readonly string DeepLinkScheme = "comrentelor" + OGKey.Sku;
	/// <summary>
	/// For example, index 9 becomes "0009", giving "comrentelor0009".
	/// </summary>
	public static readonly string DeepLinkSchemeIOS9Index = "comrentelor" + OGTechUtil.PadZero(OGKey.IOSDeepLinkSchemeIndex, 4);

	/// <summary>
	/// Built from IOSAppID. The web form uses https, while the device form uses the itms-apps
	/// scheme, which opens the App Store app.
	/// </summary>
	public static readonly string ItunesLinkForWeb = "https://itunes.apple.com/us/app/id" + OGKey.IOSAppID + "?mt=8";
	public static readonly string ItunesLinkForIOSDevice = "itms-apps://itunes.apple.com/us/app/id" + OGKey.IOSAppID + "?mt=8";

	/// <summary>
	/// Fixed store address, not derived from AndroidPackageName or Sku; the web and device links
	/// are the same string.
	/// </summary>
	public static readonly string GooglePlayLinkForWeb = "https://play.google.com/store/apps/details?id=com.pingpong.tenis.table";
	public static readonly string GooglePlayLinkForAndroidDevice = "https://play.google.com/store/apps/details?id=com.pingpong.tenis.table";

	// Note
	// To get your SHA-1 for Android Facebook Login Android KeyHash
	// Windows: keytool -list -printcert -jarfile myfile.apk
	// MAC: keytool -exportcert -alias androiddebugkey -keystore myfile.keystore | openssl sha1 -binary | openssl base64

	public static readonly string whatsmyiqSHA1Key = "YOUR_SHA1_KEY";

	public static readonly string rentelorproductionSHA1Key = "YOUR_PRODUCTION_SHA1_KEY";

	/// <summary>
	/// Checks OGPlatform.IsIOS first, so the iOS values win if both flags are true. If neither is
	/// true, AppVersion and BuildNumber stay at "1.0" and 1.
	/// </summary>
	public static void SetPlatformValues() {
		if(OGPlatform.IsIOS){
			AppVersion = IOSAppVersion;
			BuildNumber = IOSBuildNumber;
		}else if(OGPlatform.IsAndroid){
			AppVersion = AndroidAppVersion;
			BuildNumber = AndroidBuildNumber;
		}
	}

//=============================================================================
}
#pragma warning restore 1591
