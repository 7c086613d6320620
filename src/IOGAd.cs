/// <summary>
/// Delegates and the interface for the ads plug-in: banners, interstitials and rewarded videos are
/// loaded before being shown, and HasInterstitial and HasVideo report readiness. GameMgr hooks
/// OnInterstitialClosed and OnVideoClosed so that each is loaded again after a show.
/// </summary>
public delegate void OGAdDelegate();
public delegate void OGAdDelegateFail(string message);
public delegate void OGAdDelegateReward(string type, double amount);

/// <summary>
/// What the game uses of the ads plug-in through TechMgr.Ad.
/// </summary>
public interface IOGAd
{
    void LoadBanner();
    void ShowBanner();
    void LoadInterstitial();
    bool HasInterstitial();
    void ShowInterstitial();
    void LoadVideo();
    bool HasVideo();
    void ShowVideo();

    OGAdDelegate OnInterstitialClosed { get; set; }
    OGAdDelegate OnVideoLoaded { get; set; }
    OGAdDelegateFail OnVideoFailedToLoad { get; set; }
    OGAdDelegate OnVideoOpening { get; set; }
    OGAdDelegate OnVideoClosed { get; set; }
    OGAdDelegateReward OnVideoRewarded { get; set; }
}
