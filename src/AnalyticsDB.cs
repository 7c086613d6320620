/*
 * Holds a flat snapshot of player progress, ad, share and mode counters for analytics. The field
 * initializers only hold until __UpdateCustomFieldsBeforeUploading runs. That method copies each
 * listed value from TechMgr.Datastore.GameDb, so it must run before the fields are read if they
 * are to match GameDb. Plain values are copied, while the arrays, the stage list and the
 * EndlessModeData objects end up shared with GameDb.
 */
using System.Collections.Generic;
[System.Serializable]
public class AnalyticsDB {
    /// <summary>
    /// The update method never assigns ModeType, so it keeps "NotSetYet" unless it is set directly.
    /// </summary>
    public string ModeType = "NotSetYet";

    public bool isTutorialPass = false;
    public bool isTutorialStart = false;
    public int Tutorial_RetryCount = 0;

    public bool HomeScene_FirstTimeAlertShow = false;

    public int NumOfShareShow = 0;
    public int NumOfShareClose = 0;
    public int NumOfShareShare = 0;

    public int NumOfReviveShow = 0;
    public int NumOfReviveClose = 0;
    public int NumOfReviveWatch = 0;

    public bool isImReadyClick = false;
    public bool IsBridgeScrolledByUser = false;
    public bool IsRivalModeComplete = false;
    public bool IsRemoveAds = false;
    public int NumOfCrossSellTick = 0;
    public int NumOfCrossSellShow = 0;
    public int NumOfInterstitialShow = 0;
    public bool isAllLevelComplete = false;

    /// <summary>
    /// Filled from GameDb.OutterStageOrder, which has a different name.
    /// </summary>
    public int OuterStageReached;
    public int UserLevelType = 0;

    //Analytics to check Quit Rate of OuterStage
    public int[] OutterStageRetryCount = new int[5 * 5];
    public int[] ReviveCount = new int[10];

    //Analytics to check Quit Rate of each Stage
    public int[] StageRetryCount;

    //Rival Mode
    public int RivalMode_LastShareShowsUp = -1;
    public int RivalMode_CurShareGIFIndex = 1;
    /// <summary>
    /// Starts with 5 slots, but after the update it refers to GameDb's array, which has 10 slots on
    /// a fresh GameDb.
    /// </summary>
    public bool[] RivalMode_GifShare = new bool[5];


    //Tournament Mode
    public bool isTournamentModeComplete = false;
    public bool isTournamentModeEnter = false;
    public int OGTournamentStageOrder;

    //Stage Mode
    public List<StageModeAnalyticData> StageAnalyticsDataList = new List<StageModeAnalyticData>();

    //Endless Mode
    public bool isEndlessModeShow = false;
    public bool isEndlessModeEnter = false;
    public bool isEndlessEndterAnyMode = false;

    //Endless Mode
    public EndlessModeData EyesightData = new EndlessModeData();
    public EndlessModeData ConcentrateData = new EndlessModeData();
    public EndlessModeData InvertData = new EndlessModeData();

    /// <summary>
    /// Reads TechMgr.Datastore.GameDb once per field, so the datastore must hold a GameDb before
    /// the call. Calling it again copies the current values again and overwrites anything assigned
    /// here in between.
    /// </summary>
    public void __UpdateCustomFieldsBeforeUploading() {
        isTutorialStart = TechMgr.Datastore.GameDb.isTutorialStart;
        isTutorialPass = TechMgr.Datastore.GameDb.isTutorialPass;
        Tutorial_RetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount;
        HomeScene_FirstTimeAlertShow = TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow;
        // Array assignment copies the reference, so this field and GameDb then share one array (25
        // elements on a fresh GameDb). Later increments in GameDb show up here without another
        // update.
        OutterStageRetryCount = TechMgr.Datastore.GameDb.OutterStageRetryCount;
        RivalMode_LastShareShowsUp = TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp;
        RivalMode_CurShareGIFIndex = TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex;
        RivalMode_GifShare = TechMgr.Datastore.GameDb.RivalMode_GifShare;
        NumOfShareShow = TechMgr.Datastore.GameDb.NumOfShareShow;
        NumOfShareClose = TechMgr.Datastore.GameDb.NumOfShareClose;
        NumOfShareShare = TechMgr.Datastore.GameDb.NumOfShareShare;
        NumOfReviveShow = TechMgr.Datastore.GameDb.NumOfReviveShow;
        NumOfReviveClose = TechMgr.Datastore.GameDb.NumOfReviveClose;
        NumOfReviveWatch = TechMgr.Datastore.GameDb.NumOfReviveWatch;
        isImReadyClick = TechMgr.Datastore.GameDb.isImReadyClick;
        IsBridgeScrolledByUser = TechMgr.Datastore.GameDb.IsBridgeScrolledByUser;
        // Shares GameDb's list object rather than a copy, so entries GameDb adds later appear here
        // too.
        StageAnalyticsDataList = TechMgr.Datastore.GameDb.StageModeAnalyticsDataList;
        isAllLevelComplete = TechMgr.Datastore.GameDb.isAllLevelComplete;
        UserLevelType = TechMgr.Datastore.GameDb.UserLevelType;
        OuterStageReached = TechMgr.Datastore.GameDb.OutterStageOrder;
        IsRivalModeComplete = TechMgr.Datastore.GameDb.IsRivalModeComplete;
        // StageRetryCount has no initializer in this class, so it is null until this line gives it
        // GameDb's array (50 * 5 = 250 elements on a fresh GameDb).
        StageRetryCount = TechMgr.Datastore.GameDb.StageRetryCount;
        IsRemoveAds = TechMgr.Datastore.GameDb.IsRemoveAds;
        NumOfCrossSellShow = TechMgr.Datastore.GameDb.NumOfCrossSellShow;
        NumOfCrossSellTick = TechMgr.Datastore.GameDb.NumOfCrossSellTick;
        NumOfInterstitialShow = TechMgr.Datastore.GameDb.NumOfInterstitialShow;

        isTournamentModeComplete = TechMgr.Datastore.GameDb.isTournamentModeComplete;
        isTournamentModeEnter = TechMgr.Datastore.GameDb.isTournamentModeEnter;
        OGTournamentStageOrder = TechMgr.Datastore.GameDb.OGTournamentStageOrder;

        // EndlessModeData is a class, so afterward these three fields point at GameDb's own
        // objects.
        EyesightData = TechMgr.Datastore.GameDb.EyesightData;
        ConcentrateData = TechMgr.Datastore.GameDb.ConcentrateData;
        InvertData = TechMgr.Datastore.GameDb.InvertData;

        isEndlessModeShow = TechMgr.Datastore.GameDb.isEndlessModeShow;
        isEndlessModeEnter = TechMgr.Datastore.GameDb.isEndlessModeEnter;
        isEndlessEndterAnyMode = TechMgr.Datastore.GameDb.isEndlessEndterAnyMode;
    }
}
