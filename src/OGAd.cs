/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded-video APIs behind one plugin
 * object and forwards each SDK event to per-format delegate properties that callers set. Init
 * builds a hidden banner, and the Load methods each build an AdRequest that carries the current
 * max_ad_content_rating extra. Every format's SDK events go to shared _OnAd handlers, which tell
 * the formats apart by comparing the sender with the stored ad objects by reference.
 * _RegisterBackdoor adds debug buttons that switch ad unit IDs, change the rating, drive
 * load/show/hide, and toggle logging delegates.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class OGAd : BasePlugin, IOGAd
{
    /// <summary>
    /// Shared by all three formats and rebuilt on every load, so each request picks up the rating
    /// that is current when that load is made.
    /// </summary>
    AdRequest request = null;
    /// <summary>
    /// Stays null until Init sets it to "MA" or SetAdsContentRating is called; it is sent as the
    /// max_ad_content_rating extra on every request.
    /// </summary>
    string max_ad_content_ratingString = null;

    BannerView bannerView = null;
    /// <summary>
    /// Chosen when the object is constructed: any platform other than IPhonePlayer, the editor
    /// included, gets the Android ID. The interstitial and video IDs below follow the same rule.
    /// </summary>
    string OGAdBannerUnitId = Application.platform != RuntimePlatform.IPhonePlayer ? OGKey.OGAdAndroidAdmobBannerID : OGKey.OGAdIOSAdmobBannerID;
    /// <summary>
    /// Override slot for the banner unit ID. While it is null or empty, the BannerAdUnitId getter
    /// falls back to the OGKey ID.
    /// </summary>
    string bannerAdUnitId = string.Empty;

    InterstitialAd interstitial = null;
    string OGAdInterstitialUnitId = Application.platform != RuntimePlatform.IPhonePlayer ? OGKey.OGAdAndroidAdmobInterstitialID : OGKey.OGAdIOSAdmobInterstitialID;
    string interstitialAdUnitId = string.Empty;

    RewardBasedVideoAd videoAd = null;
    string OGAdVideoUnitId = Application.platform != RuntimePlatform.IPhonePlayer ? OGKey.OGAdAndroidAdmobVideoID : OGKey.OGAdIOSAdmobVideoID;
    string videoAdUnitId = string.Empty;

    /// <summary>
    /// Does nothing unless both OGKey switches are on and the app is not running in the editor, so
    /// in the editor bannerView stays null and the banner methods do nothing.
    /// </summary>
    public override void Init()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;
        if (Application.isEditor)
            return;

        //Init
        if( string.IsNullOrEmpty(OGKey.OGAdAppLovinSDKKey) == true )
        {
            GoogleMobileAds.Api.Mediation.AppLovin.AppLovin.Initialize();
        }

        // The banner view is created here and nowhere else, so LoadBanner, ShowBanner and
        // HideBanner only act after Init has run at least once outside the editor.
        BannerInit();

        // Set after the banner is built. Any later call to Init, including the backdoor ID
        // buttons, resets the rating to "MA" and drops a value set earlier through
        // SetAdsContentRating.
        max_ad_content_ratingString = "MA";

    }

    #region IOGAd
    /// <summary>
    /// Only stores the value. It takes effect on the next LoadBanner, LoadInterstitial or
    /// LoadVideo, because each of those builds a fresh request.
    /// </summary>
    public void SetAdsContentRating(string rating)
    {
        max_ad_content_ratingString = rating;

    }
    #endregion

    #region Banner
    /// <summary>
    /// Lazy fallback: if the backing field is null or empty, the getter copies the OGKey ID into
    /// it. Setting it to "" therefore restores the default on the next read, and the getter returns
    /// empty only when the OGKey ID is empty too.
    /// </summary>
    public string BannerAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(bannerAdUnitId))
            {
                bannerAdUnitId = OGAdBannerUnitId;
            }
            return bannerAdUnitId;
        }
        set
        {
            bannerAdUnitId = value;
        }
    }

    /// <summary>
    /// The BannerView takes its unit ID, size and position when it is built, so a changed ID or
    /// position only applies after this runs again through Init.
    /// </summary>
    void BannerInit()
    {
        // Destroys the previous view before building a new one, so repeated Init calls keep at
        // most one banner alive.
        if( bannerView != null )
        {
            bannerView.Destroy();
            bannerView = null;
        }


        // With no usable ID, bannerView stays null, and the Load, Show and Hide calls that follow
        // quietly do nothing.
        if( string.IsNullOrEmpty(BannerAdUnitId) == true )
            return ;


        // OGAdEnabledSmartBanner picks the adaptive smart banner size. Otherwise the fixed
        // standard banner size is used.
        AdSize size = (OGKey.OGAdEnabledSmartBanner ? AdSize.SmartBanner : AdSize.Banner);
        AdPosition pos = OGKey.OGAdBannerPosition;
        bannerView = new BannerView(BannerAdUnitId, size, pos);

        bannerView.OnAdLoaded += _OnAdLoaded;
        bannerView.OnAdFailedToLoad += _OnAdFailedToLoad;
        bannerView.OnAdOpening += _OnAdOpening;
        bannerView.OnAdClosed += _OnAdClosed;
        bannerView.OnAdLeavingApplication += _OnAdLeavingApplication;

        // The banner starts hidden. A caller has to call LoadBanner and then ShowBanner for it to
        // appear.
        bannerView.Hide();
    }
    /// <summary>
    /// Reuses the existing BannerView and only sends a new request. It does not recreate the view,
    /// so a unit ID changed after Init is not used here.
    /// </summary>
    public void LoadBanner()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;

        if (bannerView != null)
        {
            // The extra key is passed as a string, and the value is whatever rating is stored at
            // this moment, which is null if Init never ran.
            request = new AdRequest.Builder().AddExtra("max_ad_content_rating", max_ad_content_ratingString).Build();

            bannerView.LoadAd(request);
        }
    }
    /// <summary>
    /// Show and Hide only toggle visibility. Neither one loads an ad nor checks whether one has
    /// loaded.
    /// </summary>
    public void ShowBanner()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }
    public void HideBanner()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Caller-supplied callbacks, raised by the shared _OnAd handlers when the sender is the
    /// current bannerView. If one is null, that event is dropped.
    /// </summary>
    public OGAdDelegate OnBannerLoaded { get; set; }
    public OGAdDelegateFail OnBannerFailedToLoad { get; set; }
    public OGAdDelegate OnBannerOpening { get; set; }
    public OGAdDelegate OnBannerClosed { get; set; }
    public OGAdDelegate OnBannerLeavingApplication { get; set; }
    #endregion

    #region Interstitial
    /// <summary>
    /// Same lazy fallback as BannerAdUnitId. Because a new InterstitialAd is built on each load, a
    /// changed ID applies at the next LoadInterstitial without calling Init.
    /// </summary>
    public string InterstitialAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(interstitialAdUnitId))
            {
                interstitialAdUnitId = OGAdInterstitialUnitId;
            }
            return interstitialAdUnitId;
        }
        set
        {
            interstitialAdUnitId = value;
        }
    }
    /// <summary>
    /// Each call discards any earlier interstitial, loaded or not, and starts a fresh one. Calling
    /// this while an ad is ready throws that ad away.
    /// </summary>
    public void LoadInterstitial()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;

        // Destroying the old instance first means a late event from it no longer matches the
        // interstitial field in the _OnAd handlers, so it is ignored.
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }

        // An empty ID leaves interstitial null. HasInterstitial then returns false and
        // ShowInterstitial returns early.
        if (string.IsNullOrEmpty(InterstitialAdUnitId) == true)
            return;

        // Handlers are attached before LoadAd so that a load result arriving quickly is not
        // missed.
        interstitial = new InterstitialAd(InterstitialAdUnitId);

        interstitial.OnAdLoaded += _OnAdLoaded;
        interstitial.OnAdFailedToLoad += _OnAdFailedToLoad;
        interstitial.OnAdOpening += _OnAdOpening;
        interstitial.OnAdClosed += _OnAdClosed;
        interstitial.OnAdLeavingApplication += _OnAdLeavingApplication;

        request = new AdRequest.Builder().AddExtra("max_ad_content_rating", max_ad_content_ratingString).Build();
        interstitial.LoadAd(request);
    }

	/// <summary>
	/// Not gated by the OGKey switches, so it can report on an instance even when ads are switched
	/// off.
	/// </summary>
	public bool HasInterstitial()
	{
		return interstitial != null && interstitial.IsLoaded ();
	}

    /// <summary>
    /// Showing needs a completed load. If the ad is still loading, or its load failed, this call
    /// does nothing and the caller has to try again later.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!OGKey.EnableAllTech)
            return;
        if (!OGKey.EnableOGAd)
            return;
        if (interstitial == null || interstitial.IsLoaded() == false)
            return;
        interstitial.Show();
    }


    public OGAdDelegate OnInterstitialLoaded { get; set; }
    public OGAdDelegateFail OnInterstitialFailedToLoad { get; set; }
    public OGAdDelegate OnInterstitialOpening { get; set; }
    public OGAdDelegate OnInterstitialClosed { get; set; }
    public OGAdDelegate OnInterstitialLeavingApplication { get; set; }
    #endregion

    #region Video
    /// <summary>
    /// Same lazy fallback. The video unit ID is passed on every LoadAd call, so a change applies at
    /// the next LoadVideo.
    /// </summary>
    public string VideoAdUnitId
    {
        get
        {
            if (string.IsNullOrEmpty(videoAdUnitId))
            {
                videoAdUnitId = OGAdVideoUnitId;
            }
            return videoAdUnitId;
        }
        set
        {
            videoAdUnitId = value;
        }
    }

	/// <summary>
	/// Not gated by the OGKey switches or by Init, so it works whether or not Init has run.
	/// </summary>
	public void LoadVideo()
	{
        // The request is built before the null check, so even the first load carries the current
        // rating.
        request = new AdRequest.Builder().AddExtra("max_ad_content_rating", max_ad_content_ratingString).Build();

		// RewardBasedVideoAd.Instance is a single shared object. Handlers are attached only the
		// first time, so repeated loads do not stack duplicate callbacks.
		if( videoAd == null )
		{
			
			videoAd = RewardBasedVideoAd.Instance;
			videoAd.OnAdLoaded += _OnAdLoaded;
			videoAd.OnAdFailedToLoad += _OnAdFailedToLoad;
			videoAd.OnAdOpening += _OnAdOpening;
			videoAd.OnAdClosed += _OnAdClosed;
			videoAd.OnAdLeavingApplication += _OnAdLeavingApplication;
			videoAd.OnAdRewarded += _OnAdRewarded;	
		}

		videoAd.LoadAd(request,VideoAdUnitId);
	}

    /// <summary>
    /// Logs a line when no video load has ever been started, which helps tell "never loaded" apart
    /// from "not loaded yet".
    /// </summary>
    public bool HasVideo()
    {
        if(videoAd == null )
            Debug.Log("Video = null");
        return videoAd != null && videoAd.IsLoaded();
    }

    /// <summary>
    /// Like ShowInterstitial, this only shows once IsLoaded is true. A show requested during
    /// loading is dropped, not queued.
    /// </summary>
    public void ShowVideo()
    {
        if (videoAd == null || videoAd.IsLoaded() == false)
            return;
        
        videoAd.Show();
    }


    /// <summary>
    /// Video callbacks. OnVideoRewarded receives the reward type and amount, and is raised one
    /// frame-end after the SDK's reward event through WaitAFrameOnVideoRewarded.
    /// </summary>
    public OGAdDelegate OnVideoLoaded { get; set; }
    public OGAdDelegateFail OnVideoFailedToLoad { get; set; }
    public OGAdDelegate OnVideoOpening { get; set; }
    public OGAdDelegate OnVideoClosed { get; set; }
    public OGAdDelegate OnVideoLeavingApplication { get; set; }
    public OGAdDelegateReward OnVideoRewarded { get; set; }
    #endregion


    #region GoogleMobileAd CallBack

    /// <summary>
    /// One handler serves all three formats. The sender is compared by reference with the current
    /// fields, so an event from an object that has since been replaced matches none of them and is
    /// ignored.
    /// </summary>
    void _OnAdLoaded(object sender, System.EventArgs args)
    {
        // The order of the checks matters only when fields are null. A null sender would match the
        // first format whose field is also null.
        if(sender == bannerView)
        {
            if (OnBannerLoaded != null)
                OnBannerLoaded();
        }
        else if(sender == interstitial)
        {
            if (OnInterstitialLoaded != null)
                OnInterstitialLoaded();
        }
        else if (sender == videoAd)
        {
            if (OnVideoLoaded != null)
                OnVideoLoaded();
        }
    }

    /// <summary>
    /// Passes only the SDK's message string through to callers. Other fields of the failure event
    /// are not forwarded.
    /// </summary>
    void _OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (sender == bannerView)
        {
            if (OnBannerFailedToLoad != null)
                OnBannerFailedToLoad(args.Message);
        }
        else if (sender == interstitial)
        {
            if (OnInterstitialFailedToLoad != null)
                OnInterstitialFailedToLoad(args.Message);
        }
        else if (sender == videoAd)
        {
            if (OnVideoFailedToLoad != null)
                OnVideoFailedToLoad(args.Message);
        }
    }

    /// <summary>
    /// Follows the same sender-dispatch pattern as _OnAdLoaded.
    /// </summary>
    void _OnAdOpening(object sender, System.EventArgs args)
    {
        if (sender == bannerView)
        {
            if (OnBannerOpening != null)
                OnBannerOpening();
        }
        else if (sender == interstitial)
        {
            if (OnInterstitialOpening != null)
                OnInterstitialOpening();
        }
        else if (sender == videoAd)
        {
            if (OnVideoOpening != null)
                OnVideoOpening();
        }
    }

    /// <summary>
    /// For video, nothing is raised at all unless OnVideoClosed is set, and that includes the extra
    /// reward below.
    /// </summary>
    void _OnAdClosed(object sender, System.EventArgs args)
    {
        if (sender == bannerView)
        {
            if (OnBannerClosed != null)
                OnBannerClosed();
        }
        else if (sender == interstitial)
        {
            if (OnInterstitialClosed != null)
                OnInterstitialClosed();
        }
        else if (sender == videoAd)
        {
            if (OnVideoClosed != null)
            {
                // When the mediation adapter class name contains the checked marker, a fixed
                // reward with amount 1 is raised straight away and synchronously, before
                // OnVideoClosed. This is separate from the deferred SDK reward path in
                // _OnAdRewarded.
                if(OnVideoRewarded != null && videoAd.MediationAdapterClassName().Contains("GADMAdapterFacebook"))
                {
                    OnVideoRewarded("FB_Coin", 1);
                }
                OnVideoClosed();
            }
        }
    }

    /// <summary>
    /// Follows the same sender-dispatch pattern as _OnAdLoaded.
    /// </summary>
    void _OnAdLeavingApplication(object sender, System.EventArgs args)
    {
        if (sender == bannerView)
        {
            if (OnBannerLeavingApplication != null)
                OnBannerLeavingApplication();
        }
        else if (sender == interstitial)
        {
            if (OnInterstitialLeavingApplication != null)
                OnInterstitialLeavingApplication();
        }
        else if (sender == videoAd)
        {
            if (OnVideoLeavingApplication != null)
                OnVideoLeavingApplication();
        }
    }

	/// <summary>
	/// The reward is forwarded through a coroutine rather than invoked directly, so OnVideoRewarded
	/// runs at the end of the current frame.
	/// </summary>
	void _OnAdRewarded(object sender, Reward args)
	{
        if (sender == videoAd)
        {
            if (OnVideoRewarded != null)
                StartCoroutine("WaitAFrameOnVideoRewarded",args);
        }
	}

    /// <summary>
    /// OnVideoRewarded is read again after the wait, so the delegate that receives the reward is
    /// the one set at the end of the frame, not when the reward arrived.
    /// </summary>
    IEnumerator WaitAFrameOnVideoRewarded(Reward args)
    {
        // WaitForEndOfFrame resumes after rendering of the current frame, delaying the callback
        // until then.
        yield return new WaitForEndOfFrame();
        OnVideoRewarded(args.Type, args.Amount);
    }

    #endregion


    /// <summary>
    /// Registers debug controls only when both OGKey switches are on. Each button wraps one of the
    /// public methods or overrides an ad unit ID field.
    /// </summary>
    public override void _RegisterBackdoor()
    {
        if (!OGKey.EnableAllTech)
            return ;
        if (!OGKey.EnableOGAd)
            return ;

        TechMgr.Backdoor.AddTitle("[ OGAd ]");

        // Flips m_logEnabled and, to match it, attaches or detaches the logging delegates below.
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => 
        {
            m_logEnabled = !m_logEnabled;
            TechMgr.Backdoor.SetStatus("AdMgr Log Enabled = " + m_logEnabled); 

            // Removing before adding keeps each logging delegate subscribed at most once, even
            // after repeated toggles. For example, toggling on twice still leaves a single
            // subscription per event.
            if (m_logEnabled )
            {
                _RemoveCallback();
                _AddCallback();
            }
            else
            {   
                _RemoveCallback();
            }
        });


        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Set Rating G", () => { 
            SetAdsContentRating("G"); 
        });
        TechMgr.Backdoor.AddButton("Set Rating PG", () => { 
            SetAdsContentRating("PG"); 
        });
        TechMgr.Backdoor.AddButton("Set Rating T", () => { 
            SetAdsContentRating("T"); 
        });
        TechMgr.Backdoor.AddButton("Set Rating MA", () => { 
            SetAdsContentRating("MA"); 
        });

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Load Banner", LoadBanner);
        TechMgr.Backdoor.AddButton("Show Banner", ShowBanner);
        TechMgr.Backdoor.AddButton("Hide Banner", HideBanner);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Has Interstitial", () =>
        {
            bool has = HasInterstitial();
            TechMgr.Backdoor.SetStatus("HasInterstitial " + has);
            Debug.Log("[OGAd] Has Interstitial:" + has);
        });
        TechMgr.Backdoor.AddButton("Load Interstitial", LoadInterstitial);
        TechMgr.Backdoor.AddButton("Show Interstitial", ShowInterstitial);

        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Has Video", () => 
        {
            bool has = HasVideo();
            TechMgr.Backdoor.SetStatus("Has Video " + has); 
            Debug.Log("[OGAd] Has Video:" + has);
        });

        TechMgr.Backdoor.AddButton("Load Video", LoadVideo);
        TechMgr.Backdoor.AddButton("Show Video", ShowVideo);

        //Ads

        TechMgr.Backdoor.AddSpacing();
        // Writes the backing field directly and then calls Init, because the banner ID only takes
        // effect when the BannerView is rebuilt. Init also resets the rating to "MA".
        TechMgr.Backdoor.AddButton("Banner Use OGkey ID", () =>
        { 
            bannerAdUnitId = OGAdBannerUnitId;
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}",BannerAdUnitId,OGKey.OGAdBannerPosition);
            // Init returns early in the editor, so these banner ID buttons change the stored ID
            // without rebuilding anything there.
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use OGkey ID"); 
        });   
        // The choice goes by OGPlatform.IsIOS, whereas the field defaults go by
        // Application.platform.
        TechMgr.Backdoor.AddButton("Banner Use Test(Google) ID", () => 
        { 
            if(OGPlatform.IsIOS)
            {
                bannerAdUnitId = "ca-app-pub-3940256099942544/2934735716";  
            }
            else
            {
                bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";  
            }
 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}",BannerAdUnitId,OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Test ID"); 
        });
        TechMgr.Backdoor.AddButton("Banner Use Test(Facebook) ID", () => 
        {
            if(OGPlatform.IsIOS)
            {
                bannerAdUnitId = "YOUR_IOS_FACEBOOK_BANNER_AD_UNIT_ID";  
            }
            else
            {
                bannerAdUnitId = "YOUR_ANDROID_FACEBOOK_BANNER_AD_UNIT_ID";  
            }
 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}",BannerAdUnitId,OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use Facebook ID"); 
        });
        TechMgr.Backdoor.AddButton("Banner Use Test(AppLovin) ID", () => 
        {
            if(OGPlatform.IsIOS)
            {
                bannerAdUnitId = "YOUR_IOS_APPLOVIN_BANNER_AD_UNIT_ID";  
            }
            else
            {
                bannerAdUnitId = "YOUR_ANDROID_APPLOVIN_BANNER_AD_UNIT_ID";  
            }
 
            Debug.LogFormat("[OGAd] BannerInit AdUnitId:{0} Position:{1}",BannerAdUnitId,OGKey.OGAdBannerPosition);
            Init();
            TechMgr.Backdoor.SetStatus("Banner Use AppLovin ID"); 
        });


        TechMgr.Backdoor.AddSpacing();
        // The interstitial buttons only set the ID and do not call Init, because LoadInterstitial
        // builds a new ad with the current ID on every call.
        TechMgr.Backdoor.AddButton("Interstitial Use OGkey ID", () => 
        {
            interstitialAdUnitId = OGAdInterstitialUnitId;
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}",InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use OGkey ID"); 
        });

        // Choosing a platform-specific ID here overrides the OGKey default until the OGkey button
        // is used or the field is cleared.
        TechMgr.Backdoor.AddButton("Interstitial Use Test(Google) ID", () => 
        {
            if(OGPlatform.IsIOS)
            {
                interstitialAdUnitId = "ca-app-pub-3940256099942544/4411468910";
            }
            else
            {
                interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";
            }
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}",InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Test ID"); 
        });
        TechMgr.Backdoor.AddButton("Interstitial Use Test(Facebook) ID", () => 
        { 
            if(OGPlatform.IsIOS)
            {
                interstitialAdUnitId = "YOUR_IOS_FACEBOOK_INTERSTITIAL_AD_UNIT_ID";
            }
            else
            {
                interstitialAdUnitId = "YOUR_ANDROID_FACEBOOK_INTERSTITIAL_AD_UNIT_ID";
            }


            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}",InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Facebook ID"); 
        });

        TechMgr.Backdoor.AddButton("Interstitial Use Test(Unity) ID", () => 
        { 
            if(OGPlatform.IsIOS)
            {
                interstitialAdUnitId = "YOUR_IOS_UNITY_INTERSTITIAL_AD_UNIT_ID";
            }
            else
            {
                interstitialAdUnitId = "YOUR_ANDROID_UNITY_INTERSTITIAL_AD_UNIT_ID";
            }

            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}",InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use Unity ID"); 
        });
        TechMgr.Backdoor.AddButton("Interstitial Use Test(AppLovin) ID", () => 
        { 
            if(OGPlatform.IsIOS)
            {
                interstitialAdUnitId = "YOUR_IOS_APPLOVIN_INTERSTITIAL_AD_UNIT_ID";
            }
            else
            {
                interstitialAdUnitId = "YOUR_ANDROID_APPLOVIN_INTERSTITIAL_AD_UNIT_ID";
            }
            Debug.LogFormat("[OGAd] Interstitial AdUnitId:{0}",InterstitialAdUnitId);
            TechMgr.Backdoor.SetStatus("Interstitial Use AppLovin ID"); 
        });

        TechMgr.Backdoor.AddSpacing();
        // The video buttons only set the ID as well, since LoadVideo passes VideoAdUnitId on every
        // load.
        TechMgr.Backdoor.AddButton("Vidoe Use OGkey ID", () =>
            { 
                videoAdUnitId = OGAdVideoUnitId;
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}",VideoAdUnitId);
                TechMgr.Backdoor.SetStatus("Video Use OGkey ID"); 
            });





        TechMgr.Backdoor.AddButton("Video Use Test(Facebook) ID", () => 
        { 
            if(OGPlatform.IsIOS)
            {
                videoAdUnitId = "YOUR_IOS_FACEBOOK_VIDEO_AD_UNIT_ID";
            }
            else
            {
                videoAdUnitId = "YOUR_ANDROID_FACEBOOK_VIDEO_AD_UNIT_ID";
            }
            
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}",VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Facebook ID"); 
        });
        TechMgr.Backdoor.AddButton("Video Use Test(Unity) ID", () => 
        { 


            if(OGPlatform.IsIOS)
            {
                videoAdUnitId = "YOUR_IOS_UNITY_VIDEO_AD_UNIT_ID";
            }
            else
            {
                videoAdUnitId = "YOUR_ANDROID_UNITY_VIDEO_AD_UNIT_ID";
            }
            
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}",VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use Unity ID"); 
        });
        TechMgr.Backdoor.AddButton("Video Use Test(AppLovin) ID", () => 
        {
            if(OGPlatform.IsIOS)
            {
                videoAdUnitId = "YOUR_IOS_APPLOVIN_VIDEO_AD_UNIT_ID";
            }
            else
            {
                videoAdUnitId = "YOUR_ANDROID_APPLOVIN_VIDEO_AD_UNIT_ID";
            }
            
            Debug.LogFormat("[OGAd] Video AdUnitId:{0}",VideoAdUnitId);
            TechMgr.Backdoor.SetStatus("Video Use AppLovin ID"); 
        });

    }
        
	/// <summary>
	/// Delegate removal of a handler that is not subscribed has no effect. This is what makes it
	/// safe to call before _AddCallback and when logging is already off.
	/// </summary>
	void _RemoveCallback()
	{
        OnBannerLoaded -= _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad -= _OnBannerFailedToLoadBackdoor;
        OnBannerOpening -= _OnBannerOpeningBackdoor;
        OnBannerClosed -= _OnBannerClosedBackdoor;
        OnBannerLeavingApplication -= _OnBannerLeavingApplicationBackdoor;

        OnInterstitialLoaded -= _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad -= _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening -= _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed -= _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication -= _OnInterstitialLeavingApplicationBackdoor;

        OnVideoLoaded -= _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad -= _OnVideoFailedToLoadBackdoor;
        OnVideoOpening -= _OnVideoOpeningBackdoor;
        OnVideoClosed -= _OnVideoClosedBackdoor;
        OnVideoLeavingApplication -= _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded -= _OnVideoRewardedBackdoor;
	}
	/// <summary>
	/// Adds one logging delegate to each public callback property, alongside any caller delegates
	/// already set there.
	/// </summary>
	void _AddCallback()
	{
        OnBannerLoaded += _OnBannerLoadedBackdoor;
        OnBannerFailedToLoad += _OnBannerFailedToLoadBackdoor;
        OnBannerOpening += _OnBannerOpeningBackdoor;
        OnBannerClosed += _OnBannerClosedBackdoor;
        OnBannerLeavingApplication += _OnBannerLeavingApplicationBackdoor;

        OnInterstitialLoaded += _OnInterstitialLoadedBackdoor;
        OnInterstitialFailedToLoad += _OnInterstitialFailedToLoadBackdoor;
        OnInterstitialOpening += _OnInterstitialOpeningBackdoor;
        OnInterstitialClosed += _OnInterstitialClosedBackdoor;
        OnInterstitialLeavingApplication += _OnInterstitialLeavingApplicationBackdoor;

        OnVideoLoaded += _OnVideoLoadedBackdoor;
        OnVideoFailedToLoad += _OnVideoFailedToLoadBackdoor;
        OnVideoOpening += _OnVideoOpeningBackdoor;
        OnVideoClosed += _OnVideoClosedBackdoor;
        OnVideoLeavingApplication += _OnVideoLeavingApplicationBackdoor;
        OnVideoRewarded += _OnVideoRewardedBackdoor;
	}

    /// <summary>
    /// The logging handlers add the unit ID read at event time. After an ID button is pressed, the
    /// logged ID can differ from the one the ad was actually loaded with.
    /// </summary>
    void _OnBannerLoadedBackdoor()
    {
        Debug.Log("[OGAd] OnBannerLoadedBackdoor (" + BannerAdUnitId + ")");
    }

    void _OnBannerFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] OnBannerFailedToLoadBackdoor:" + failStr + " (" + BannerAdUnitId + ")");
    }

    void _OnBannerOpeningBackdoor()
    {
        Debug.Log("[OGAd] OnBannerOpeningBackdoor (" + BannerAdUnitId + ")");
    }

    void _OnBannerClosedBackdoor()
    {
        Debug.Log("[OGAd] OnBannerClosedBackdoor (" + BannerAdUnitId + ")");
    }

    void _OnBannerLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] OnBannerLeavingApplicationBackdoor (" + BannerAdUnitId + ")");
    }

    void _OnInterstitialLoadedBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialLoadedBackdoor (" + InterstitialAdUnitId + ")");
    }

    void _OnInterstitialFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] _OnInterstitialFailedToLoadBackdoor:" + failStr + " (" + InterstitialAdUnitId + ")");
    }

    void _OnInterstitialOpeningBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialOpeningBackdoor (" + InterstitialAdUnitId + ")");
    }

    void _OnInterstitialClosedBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialClosedBackdoor (" + InterstitialAdUnitId + ")");
    }

    void _OnInterstitialLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] _OnInterstitialLeavingApplicationBackdoor (" + InterstitialAdUnitId + ")");
    }

    void _OnVideoLoadedBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoLoadedBackdoor (" + VideoAdUnitId + ")");
    }

    void _OnVideoFailedToLoadBackdoor(string failStr)
    {
        Debug.Log("[OGAd] _OnVideoFailedToLoadBackdoor:" + failStr + " (" + VideoAdUnitId + ")");
    }

    void _OnVideoOpeningBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoOpeningBackdoor (" + VideoAdUnitId + ")");
    }

    void _OnVideoClosedBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoClosedBackdoor (" + VideoAdUnitId + ")");
    }

    void _OnVideoLeavingApplicationBackdoor()
    {
        Debug.Log("[OGAd] _OnVideoLeavingApplicationBackdoor (" + VideoAdUnitId + ")");
    }

    /// <summary>
    /// Logs the reward amount before its type, along with the current video unit ID.
    /// </summary>
    void _OnVideoRewardedBackdoor(string type, double amount)
    {
        Debug.Log("[OGAd] _OnVideoRewardedBackdoor: " + amount + " " + type + " (" + VideoAdUnitId + ")");
    }

}
