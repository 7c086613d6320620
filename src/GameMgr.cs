using UnityEngine;

/// <summary>
/// The start: the host adds it to a new object. It boots the tech layer, shows one scene view at a
/// time (the rival mode first), handles the Android back key and the banner and interstitial rules,
/// and forwards app pause and resume to the tech layer.
/// </summary>
public class GameMgr : MonoBehaviour
{
    public enum SceneEnum
    {
        None,
        RivalModeScene,
        RivalModeScene_RuleShow,
        RivalModeScene_ReviveShow,
        EyesightModeScene,
        EyesightModeScene_Retry,
        ConcentrateModeScene,
        ConcentrateModeScene_Retry,
        InvertModeScene,
        InvertModeScene_Retry,
    }

    public enum GameMode
    {
        RivalMode,
        OGTournamentMode,
    }

    // Scene views, shown one at a time by ShowScene
    public RivalModeScene RivalModeScene;
    public EyesightModeScene EyesightModeScene;
    public ConcentrateModeScene ConcentrateModeScene;
    public InvertModeScene InvertModeScene;
    public GameObject EndlessModeListGroup;

    public SettingController Settings;
    public AudioController Audios;

    public BaseScene CurScene;
    public GameMode curGameMode = GameMode.RivalMode;
    public float UIScaleFactor = 1f;

    /// <summary>
    /// Written by the scenes: whether the back key may act now, and what the scene is showing.
    /// </summary>
    public bool canBack = false;
    SceneEnum curSceneEnum = SceneEnum.None;

    // Ads
    public bool isAdsShowing = false;
    public bool IsBannerShow = false;
    public int numOfAttempt = 0;
    public int numOfAttempt_endless = 0;
    int interstitialDueAttempt = -1;
    int interstitialDueAttempt_endless = -1;

    // Debug
    public bool isEnableGameHack = false;
    public bool IsTestingRevive = false;

    private void Awake()
    {
        Singleton<GameMgr>.Instance = this;
        OGKey.SetPlatformValues();
        TechMgr.Boot(transform);
        gameObject.AddComponent<OGAnimation>();

        // Every view starts hidden; ShowScene shows one at a time.
        RivalModeScene.gameObject.SetActive(false);
        EyesightModeScene.gameObject.SetActive(false);
        ConcentrateModeScene.gameObject.SetActive(false);
        InvertModeScene.gameObject.SetActive(false);
        EndlessModeListGroup.SetActive(false);
    }

    private void Start()
    {
        // Ads are loaded ahead and loaded again once shown and closed.
        TechMgr.Ad.OnInterstitialClosed += TechMgr.Ad.LoadInterstitial;
        TechMgr.Ad.OnVideoClosed += TechMgr.Ad.LoadVideo;
        TechMgr.Ad.LoadInterstitial();
        TechMgr.Ad.LoadVideo();
        ShowScene(RivalModeScene);
    }

    /// <summary>
    /// Hides the current scene's view and the endless mode list and shows this one's; null shows
    /// none (home). The rival scene plays the tournament once the rival ladder is complete.
    /// </summary>
    public void ShowScene(BaseScene scene)
    {
        if (CurScene != null)
        {
            CurScene.gameObject.SetActive(false);
        }
        CurScene = scene;
        EndlessModeListGroup.SetActive(false);
        curSceneEnum = SceneEnum.None;
        canBack = false;
        if (scene == RivalModeScene)
        {
            curGameMode = TechMgr.Datastore.GameDb.IsRivalModeComplete ? GameMode.OGTournamentMode : GameMode.RivalMode;
        }
        if (scene != null)
        {
            scene.gameObject.SetActive(true);
        }
    }

    public void SetCurScene(SceneEnum scene)
    {
        curSceneEnum = scene;
    }

    /// <summary>
    /// The Android back key: in play it pauses or resumes, on a rule pop-up it presses OK, on the
    /// revive offer it says no thanks, and on a result page it goes home.
    /// </summary>
    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || !canBack)
        {
            return;
        }
        switch (curSceneEnum)
        {
            case SceneEnum.RivalModeScene:
            case SceneEnum.EyesightModeScene:
            case SceneEnum.ConcentrateModeScene:
            case SceneEnum.InvertModeScene:
                Settings.OnSettingBtnDown();
                break;
            case SceneEnum.RivalModeScene_RuleShow:
                RivalModeRule rule = RivalModeScene.GetComponentsInChildren<RivalModeRule>()[0];
                rule.OnOKBtnClick();
                break;
            case SceneEnum.RivalModeScene_ReviveShow:
                // As for a tap: once closing, the offer takes no input, so a second press during
                // the fade does not count the close twice.
                if (RivalModeScene.Revive.NoThanksText.raycastTarget)
                {
                    RivalModeScene.Revive.OnNoThanksClick();
                }
                break;
            case SceneEnum.EyesightModeScene_Retry:
            case SceneEnum.ConcentrateModeScene_Retry:
            case SceneEnum.InvertModeScene_Retry:
                Settings.OnHomeBtnDown();
                break;
        }
    }

    /// <summary>
    /// Shows the banner once the player has reached RemoteConfig.AdBannerShowFromStageNum, unless
    /// ads are removed.
    /// </summary>
    public void ShowBannerWithCondition()
    {
        GameDb db = TechMgr.Datastore.GameDb;
        if (db.IsRemoveAds || IsBannerShow || db.OutterStageOrder < TechMgr.Remote.Config.AdBannerShowFromStageNum)
        {
            return;
        }
        TechMgr.Ad.LoadBanner();
        TechMgr.Ad.ShowBanner();
        IsBannerShow = true;
        db.IsBannerShow = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    public void ShowInterStitialWithCondition()
    {
        ShowInterstitialByLogic(TechMgr.Remote.Config.AdInterstitialShowLogic, numOfAttempt, ref interstitialDueAttempt);
    }

    public void ShowInterStitialWithCondition_Endless()
    {
        ShowInterstitialByLogic(TechMgr.Remote.Config.AdInterstitialShowLogic_EndlessMode, numOfAttempt_endless, ref interstitialDueAttempt_endless);
    }

    /// <summary>
    /// The logic string holds six numbers {first, phase, every, gap, shortGapShows, percent}: the
    /// first interstitial is due at attempt `first` + `phase`, the next `every` attempts after the
    /// last one shown; a chance at or past the due attempt shows it (the rival mode counts lost
    /// points but offers chances only at lost matches, so the count may pass the due attempt). At
    /// least `gap` seconds of app time lie between two of them for the first `shortGapShows` shows,
    /// AdInterstitialShowIntervalInSeconds after that; each chance shows with `percent` percent.
    /// None before AdInterstitialShowFromStageNum, with ads removed, or while another ad shows.
    /// </summary>
    void ShowInterstitialByLogic(string logic, int attempt, ref int dueAttempt)
    {
        GameDb db = TechMgr.Datastore.GameDb;
        RemoteConfig config = TechMgr.Remote.Config;
        int[] l = OGTechUtil.ConvertStringtoIntArray(logic);
        if (dueAttempt < 0)
        {
            dueAttempt = l[0] + l[1];
        }
        float gap = db.NumOfInterstitialShow < l[4] ? l[3] : config.AdInterstitialShowIntervalInSeconds;
        float appTime = TechMgr.Stats.AccumAppTimeInSeconds;
        if (db.IsRemoveAds || isAdsShowing || db.OutterStageOrder < config.AdInterstitialShowFromStageNum
            || attempt < dueAttempt
            || appTime - db.LastInterstitialShowTimeInSeconds < gap || Random.Range(0, 100) >= l[5])
        {
            return;
        }
        if (TechMgr.Ad.HasInterstitial())
        {
            TechMgr.Ad.ShowInterstitial();
            db.NumOfInterstitialShow++;
            dueAttempt = attempt + System.Math.Max(1, l[2]);
            db.LastInterstitialShowTimeInSeconds = appTime;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
        }
        else
        {
            TechMgr.Ad.LoadInterstitial();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        TechMgr.OnApplicationPause(pauseStatus);
    }
}
