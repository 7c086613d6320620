using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Persistent player save data: progress flags, analytics counters, ad state and endless-mode
/// records.
/// </summary>
public class GameDb {
    /// <summary>
    /// XmlIgnore keeps this static constant out of the XML save file.
    /// </summary>
    [XmlIgnoreAttribute]
    public static readonly int LatestGameDbSchemaVersion = 3;

    /// <summary>
    /// Written into each save so loading code can compare it against LatestGameDbSchemaVersion.
    /// </summary>
    public int gameDbSchemaVersion = LatestGameDbSchemaVersion;

    /// <summary>
    /// True for a new save; only the default is set here.
    /// </summary>
    public bool isVirginDb = true;

    //PopupFlags
    public bool HomeScene_FirstTimeAlertShow;

    //Analytics to check Quit Rate of OuterStage
    public int[] OutterStageRetryCount = new int[5 * 5];
    public int[] ReviveCount = new int[10];


    //Analytics for Video on Continue game
    public int NumOfReviveShow;
    public int NumOfReviveClose;
    public int NumOfReviveWatch;

    // HomeScene
    public int NumOfHomeSceneShow = 0;

    //Analytics for IsKnowInternetExist
    public bool IsFirstTimeShowTournament = false;

    //Share & RateUs
    public int RivalMode_LastShareShowsUp = -1;
    public int RivalMode_CurShareGIFIndex = 1;
    /// <summary>
    /// Ten slots, while AnalyticsDB declares five; the copy replaces the snapshot array with this
    /// one.
    /// </summary>
    public bool[] RivalMode_GifShare = new bool[10];

    //Remove Ads / Banner Ads
    public bool IsRemoveAds;
    public bool IsBannerShow = false;

    //User Definition , analytics for Nasty user
    public bool IsBridgeScrolledByUser = false;
    public bool IsRivalModeComplete = false;//Nasty user will not play rivalmode

    //Tutorial
    public bool isTutorialStart;
    public bool isTutorialPass;
    public bool isTournamentModeEnter;//Currently we also use this flag to indicate if we complete tutorial evne if not finish
    public int Tutorial_RetryCount = 0;
    public bool Tutorial_IsFirstPartPass = false;  // Used for auto making easier performance at first mission

    public bool isImReadyClick = false; //Used to allow user can go early to everywhere, even without him prepared

    public bool isLevel5RatusShow = false;      // Used for ensuring player can reach level 5

    public bool isTournamentModeComplete = false;
    public bool isWin3BallToPassShow = false;
    public bool isWin5BallToPassShow = false;
    public bool isAllLevelComplete;

    //Analyse user to school or adult
    public int UserLevelType = 0; //0:Backwoods, 1:Teen user, 2:Adult user

    //State Mode
    public int OutterStageOrder;

    //Stage Mode
    public int[] StageRetryCount = new int[50 * 5];

    //Tournament Mode
    public int OGTournamentStageOrder;

    // AI Mode
    public float BiasPercentagePivot;

    //Misc
    public float UserBiasPercentage = 0.5f;

    public float Slow_BiasPercentage = 0.5f;
    public float Middle_BiasPercentage = 0.5f;
    public float MiddleHigh_BiasPercentage = 0.5f;
    public float Fast_BiasPercentage = 0.5f;

    //Store number of rivals (buying)
    public int ExtraRivalCount = 6;

    public float TutorialBias = 1;

    //ImpossibleTest AD
    public int NumOfTodayVideoWatch;
    public bool RunOutOfVideoQuota = false;
    public int RunOutOfVideoQuotaDate = 0;
    /// <summary>
    /// Starts at 60 rather than 0.
    /// </summary>
    public float LastInterstitialShowTimeInSeconds = 60;


    //Stage Mode
    public List<StageModeAnalyticData> StageModeAnalyticsDataList = new List<StageModeAnalyticData>();

    public int NumOfInterstitialShow = 0;

    //Sound Volumn
    public bool IsEnableSfx = true;

    //Endless Mode
    public bool isEndlessModeShow = false;
    public bool isEndlessModeEnter = false;
    public bool isEndlessEndterAnyMode = false;

    //Share & RateUs
    public int NumOfShareShow = 0;
    public int NumOfShareClose = 0;
    public int NumOfShareShare = 0;
    public int NumOfRateUsShow = 0;
    public int NumOfRateUsRate = 0;

    //OGCrossSell
    public int NumOfCrossSellTick = 0;
    public int NumOfCrossSellShow = 0;

    //Endless Mode
    public EndlessModeData EyesightData = new EndlessModeData();
    public EndlessModeData ConcentrateData = new EndlessModeData();
    public EndlessModeData InvertData = new EndlessModeData();
}

/// <summary>
/// Per endless mode record; EyesightData, ConcentrateData and InvertData each hold one.
/// </summary>
public class EndlessModeData {
    public bool HasPlay = false;
    public float BestScore = 0f;
    /// <summary>
    /// No initializer, so it stays null until it is set.
    /// </summary>
    public string ScoreClass;
    public bool HasModeIntroShow = false;
    public string BadgeColor = string.Empty;
    public int RetryCount = 0;
}
