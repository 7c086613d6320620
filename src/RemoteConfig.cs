using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Remote config values; the constructor supplies the local defaults used before a remote fetch.
/// </summary>
public class RemoteConfig {
	public string Sku;

	public string ConfigSource;  // Local or Remote

	public int ConfigVersion;//because we need to do app behavior such as reset GC Image with new config version

	public string InReviewAppVersionsIOS;

	public string InReviewAppVersionsAndroid;

	public bool InReviewNewAppIOS;

	/// <summary>
	/// Android only: true when the brace list, such as "{2.3,2.4}", holds the current Android
	/// version as one of its entries, so "2.4" does not match "12.4".
	/// </summary>
	public bool InReview { get { return InReviewAppVersionsAndroid.Trim('{', '}').Split(',').Any(version => version.Trim() == OGKey.AndroidAppVersion); } }
	//Data Related
	public int FBPostCount;


	//User Behaviour
	public int AdBannerShowFromStageNum;




	//FB Will be replaced soon
	public string FBPostLink_TwistingBum;
	public string FBPostLink_BoxStep;
	public string FBPostLink_A3Cut;
	public string FBPostLink_HandUpDown;
	public string FBPostLink_RivalModeEnding;
	public string FBPostLink_TournamentModeEnding;
	public string FBFansPageLink;
	public string FBPostLink_CatchTheBall;
	public string FBPostLink_Ballet;
	public string FBPostLink_KungFu;

	//Endless
	public int EndlessModeShowFromStage;
	public int EndlessModeShowFromDay;
	public bool EnableImpossibleTestIntro;

	// Ad
	public bool EnableOGAdIOS;
	public bool EnableOGAdAndroid;
	public int AdVideoWatchLimitPerDay;
	public int AdInterstitialShowFromStageNum;
	public int AdInterstitialShowIntervalInSeconds;
	public int BannerRefreshInterval;
	public string AdInterstitialShowLogic;
	public string AdInterstitialShowLogic_EndlessMode;

	//RemoteConfig
	public int OGRemoteConfigRefreshRateInHours;
	
	// Cross Sell
	public bool OGCrossSellEnable;
	public int OGCrossSellDownloadConfigOnlyAfterXHours;
	public float OGCrossSellInterstitialShowProbability;
	public int OGCrossSellHomeShowInterval;
	
	// Rate Us
	public string OGRateUsMode;
	public int OGRateUsMaxNumOfFeedbackPrompt;
	public int OGRateUsIncentCoins;
	public string OGRateUsShowInAppTimeMinuteList;

	// Push (Remote config does not contain enable true false of push since we want to comply with Apple's guidelines that user must be able to manually get request appear again and again)

	// Facebook
	public int OGFacebookRequestMeGapInHours;
	
	
	// Analytics
	public bool OGAnalyticsEnable;
	public string OGAnalyticsAndroidDisabledVersion;
	public string OGAnalyticsIOSDisableVersion;
	public int OGAnalyticsUploadIntervalInSeconds;
	public bool OGAnalyticsEnableSampling;
	public float OGAnalyticsSamplingProbability;

	// Purchaase tracking
	public bool AppLovinInAppPurchaseTrackEnable;
	public int AdBannerShowFromStageNumber;


	public RemoteConfig() {
		Sku = OGKey.Sku;
		ConfigSource = "local";
		// Lists are stored as brace-wrapped strings, so a fresh local config treats the current
		// version as in review.
		InReviewAppVersionsIOS = "{" + OGKey.IOSAppVersion + "}";
		InReviewAppVersionsAndroid = "{" + OGKey.AndroidAppVersion + "}";

		// FBPostCount defaults to 4.
		FBPostCount = 4;




		AdBannerShowFromStageNum = 1;



		FBPostLink_TwistingBum = "https://";
		FBPostLink_BoxStep = "https://";
		FBPostLink_A3Cut = "https://";
		FBPostLink_HandUpDown = "https://";
		FBPostLink_RivalModeEnding = "https://";
		FBPostLink_TournamentModeEnding = "https://";
		FBFansPageLink = "https://";
		FBPostLink_CatchTheBall = "https://";
		FBPostLink_Ballet = "https://";
		FBPostLink_KungFu = "https://";

		EndlessModeShowFromDay = 1;

		EnableImpossibleTestIntro = true;

		EnableOGAdIOS = true;
		EnableOGAdAndroid = true;
		AdVideoWatchLimitPerDay = 20;
		AdInterstitialShowFromStageNum = 1;
		AdInterstitialShowIntervalInSeconds = 300;

		BannerRefreshInterval = 180;
		// Six numbers kept as one brace string; their meaning comes from the code that parses it.
		AdInterstitialShowLogic = "{4,0,3,60,2,100}";
		AdInterstitialShowLogic_EndlessMode = "{4,0,3,60,2,100}";

		OGRemoteConfigRefreshRateInHours = 4;

		OGCrossSellEnable = true;
		OGCrossSellDownloadConfigOnlyAfterXHours = 4;
		// Kept on a 0 to 100 scale, so 10 means 10 percent.
		OGCrossSellInterstitialShowProbability = 10;
		OGCrossSellHomeShowInterval = 3;

		OGRateUsMode = "Non5Star";
		OGRateUsMaxNumOfFeedbackPrompt = 1;
		OGRateUsIncentCoins = 20;
		// Minutes at which the in-app rate-us prompt may show: 8, 16, 24, 32 and 40.
		OGRateUsShowInAppTimeMinuteList = "{8,16,24,32,40}";


		OGFacebookRequestMeGapInHours = 4;


		OGAnalyticsEnable = true;
		// "{}" means no version is disabled.
		OGAnalyticsAndroidDisabledVersion = "{}";
		OGAnalyticsIOSDisableVersion = "{}";
		OGAnalyticsUploadIntervalInSeconds = 300;
		OGAnalyticsEnableSampling = true;
		// 100 on the same percent scale means every user is sampled.
		OGAnalyticsSamplingProbability = 100;

		AppLovinInAppPurchaseTrackEnable = true;

		// Differs from AdBannerShowFromStageNum above, which defaults to 1.
		AdBannerShowFromStageNumber = 4;
	}
}
