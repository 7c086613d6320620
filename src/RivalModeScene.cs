/*
 * Runs the rally, scoring and between-match flow of the ping-pong match screen, for both the rival
 * ladder and the tournament. OnViewEnable hooks Core's ball callbacks (SetFromBall, SetToBall,
 * Lose and the two table touches). These pick each shot's lane and frame intervals from
 * RivalModeModel round data and the difficulty bias stored in GameDb. A lost ball runs the
 * LoseAnim coroutine and a won ball runs WinAnim; these hand off to revive, share-popup,
 * rule-alert or retry handlers, which repeat the same restart steps. PlayerScore, EnemyScore,
 * RoundCount, isLose and isGamePause are shared by all of these paths, and OnViewDisable must undo
 * every subscription OnViewEnable made. Coroutines are started by name so they can stop themselves
 * with StopCoroutine(name) before another handler takes over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Scene controller built on BaseScene: OnViewEnable and OnViewDisable are the entry and exit
/// points, and m_canvas, which is not declared in this class, is the parent for the tutorial,
/// ending and rule-alert prefabs created at runtime.
/// </summary>
public class RivalModeScene : BaseScene
{

    // Component Reference
    public Core BTCore;
    /// <summary>
    /// Holds the level data. It supplies round data, frame intervals, rival data (indices 0–9 for
    /// the rival ladder, 10 and up for the tournament) and the level probability tables loaded by
    /// LoadLevelProb.
    /// </summary>
    public RivalModeModel RivalModeModel;
    /// <summary>
    /// Bridge shows the rival-ladder screen between matches. Coroutines such as BridgeShowUp are
    /// started on this component, so StopAllCoroutines in OnViewDisable also ends them.
    /// </summary>
    public RivalModeBridge Bridge;
    public Revive Revive;
    public GameObject EndingPrefab;
    /// <summary>
    /// Set only when the last stage of a mode is won, by instantiating EndingPrefab; OnViewDisable
    /// destroys it if it exists.
    /// </summary>
    public RivalModeEnding Ending;
    public ShareGIF ShareGIF;
    public RivalModeAudiance Audiance;
    public GameObject ToturialPrefab;

    [Header("Prefab")]
    public GameObject RuleGroup;
    /// <summary>
    /// The rule alert that is currently shown. RuleAlertOKBtnClick hides it and destroys it later,
    /// so it must be assigned before that alert's OK button can fire.
    /// </summary>
    GameObject ruleGameObjTmp;

    // Level
    public RoundData CurRoundData;
    /// <summary>
    /// CurRoundData is fetched in SetFromBall for the current RoundCount. NextRoundData is read in
    /// SetToBall only to decide BTCore.IsSwingHard for the coming shot.
    /// </summary>
    public RoundData NextRoundData;
    /// <summary>
    /// Counts the legs returned by ManA within one point. SetToBall increments it, and once
    /// Level_Goal() - RoundCount reaches 0 the next SetFromBall ends the point in the player's
    /// favour. Every point restart sets it back to 0.
    /// </summary>
    public int RoundCount = 0;
    /// <summary>
    /// MiddleFrameInterval and PlayerSideFrameInterval are rebuilt on every SetFromBall by
    /// SetUserSpeedByBiasPercentage and then passed to BTCore's frame-interval setters; the initial
    /// values here matter only before the first rally.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;

    // BiasPercentage
    public float BiasPercentagePivot = 0;
    
    // Innovation Concept
    public int PlayerScore = 0;
    /// <summary>
    /// PlayerScore and EnemyScore are the points in the current match. The match target is 3 while
    /// OutterStageOrder is 4 or less and 5 from stage 5 on, as checked in LoseAnim and WinAnim.
    /// </summary>
    public int EnemyScore = 0;
    public GameObject PlayerShoutGroup;
    public GameObject ManAGroup;

    // Background Color Lib
    public string[] BgColors = new string[] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    /// <summary>
    /// BgImage and the score-pad backgrounds are tinted from BgColors[stage % 5]. The tournament
    /// uses (10 + OGTournamentStageOrder) % 5, which picks the same entry as OGTournamentStageOrder
    /// % 5; for example, rival stage 7 gives index 2, "FF9376".
    /// </summary>
    public Image BgImage;

    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    public Text HitLeftBtnText;
    public Text HitRightBtnText;
    /// <summary>
    /// Indexed the same way as BgColors, stage % 5, so the array needs five entries to line up with
    /// the five background colors.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];

    [Header("Top Group")]
    public GameObject TopGroup;
    public Image PlayerScorePadImage;
    public Image EnemyScorePadImage;
    public Text PlayerScoreText;
    public Text EnemyScoreText;
    public Text DotText;
    public Text WinLoseBallText;
    public Text MissNotificationText;
    public Text RuleText;
    public Image ReviveFingerImage;
    public Image ReviveScorePadImage;
    public Text ReviveScoreText;
    public GameObject PlayerScorePadTopGroup;
    public GameObject PlayerScorePadBottomGroup;
    public GameObject PlayerScorePadLongGroup;
    public Image PlayerScoreTopGroupBgImage;
    public Image PlayerScoreBottomGroupBgImage;
    public Image PlayerScoreLongGroupBgImage;
    public Text PlayerScoreTopSideText;
    public Text PlayerScoreDownSideText;
    public Text PlayerScoreTotalText;

    public GameObject EnemyScorePadTotalGroup;
    public GameObject EnemyScorePadTopGroup;
    public GameObject EnemyScorePadBottomGroup;
    public GameObject EnemyScorePadLongGroup;
    public Image EnemyScorePadTopImage;
    public Image EnemyScorePadDownImage;
    public Image EnemyScoreTopGroupBgImage;
    public Image EnemyScoreBottomGroupBgImage;
    public Image EnemyScoreLongGroupBgImage;
    public Text EnemyScoreTopSideText;
    public Text EnemyScoreDownSideText;
    public Text EnemyScoreTotalText;

    [Header("Touch Panel")]
    public Image TouchPanel;
    public Image TouchBlockPanel;
    public Image GoLeftPanel;
    public Image GoRightPanel;

    // Wait For Frame Deley
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    /// <summary>
    /// These yield instructions are built once and reused. Each `if (isGamePause) yield return
    /// WaitForEndOfFrameDelay` in the coroutines waits one end-of-frame only; it does not loop
    /// until the game resumes.
    /// </summary>
    WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1f);

    // Changeable Frame Interval
    float EnemySide_FrameIntervalUpperBound = 0.067f;
    /// <summary>
    /// These six bounds are overwritten with different values at the start of every
    /// SetUserSpeedByBiasPercentage call, so the initializers here are not the ones used for speed.
    /// </summary>
    float EnemySide_FrameIntervalLowerBound = 0.028f;
    float Middle_FrameIntervalUpperBound = 0.04f;
    float Middle_FrameIntervalLowerBound = 0.02f;
    float PlayerSide_FrameIntervalUpperBound = 0.067f;
    float PlayerSide_FrameIntervalLowerBound = 0.027f;

    // Check User Hit Sweet Spot
    bool isHitSweetSpot = false;

    // Bad Hit
    bool isLose = false;
    bool isHitTooLate = false;

    // Check Is RateUs Alert Done
    bool isRateUsDone = false;

    [Header("Share GIF")]
    public Sprite[] GIF_A3Ball;
    public Sprite[] GIF_StartBall;
    public Sprite[] GIF_BoxStep;
    public Sprite[] GIF_HandUpDown;
    public Sprite[] GIF_TwistingBum;
    public Sprite[] GIF_LikeUs;
    public Sprite[] GIF_Ballet;
    public Sprite[] GIF_CatchTheBall;
    public Sprite[] GIF_KungFu;

    [Header("Game Hack Btn")]
    public Image GameHackWinBtnImage;
    public Image GameHackLoseBtnImage;

    // Revive Group
    bool isThisMatchAlreadyRevive = false;

    // Check Is GamePause
    bool isGamePause = false;

    // Testing Share GIF
    bool isTestingShareGIF = false;

    // Leantween ID For Both Button
    int leantweenLeftBtnClickID = -1;
    /// <summary>
    /// Tween ids from the press-down animations of the hit buttons, kept so the matching release
    /// handler can cancel the sink tween. They stay -1 until the first press.
    /// </summary>
    int leantweenRightBtnClickID = -1;

    /// <summary>
    /// Runs when the scene view turns on. It registers the scene, initialises Core, Revive,
    /// ShareGIF, Bridge and the audience, and subscribes this class's handlers. It then picks one
    /// of three starts: the tutorial prefab, a one-time tournament intro followed by
    /// Reset_EnterGame, or Reset_EnterGame alone. Each += here has a matching -= in OnViewDisable;
    /// without that pairing, re-entering the scene would run every handler twice per event.
    /// </summary>
    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

        // Core is initialised before its delegates are subscribed, so handlers are attached to the
        // initialised instance.
        BTCore.Init();
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;

        Revive.Init();
        Revive.VideoReward_Delegate += Revive_VideoReward;
        Revive.NoThanksBtnClick_Delegate += Revive_NoThanksClick;

        ShareGIF.Init();
        ShareGIF.ShareComplete_Delegate += Share_ShareSceneCloseAnim;
        ShareGIF.CancelShare_Delegate += Share_ShareSceneCloseAnim;

        TechMgr.RateUs.onRateUsAlertClosedDelegate += onRateUsAlertClosedDelegate;

        // Bridge gets the model here because later calls pass RivalData objects taken from the
        // same model.
        Bridge.Init(RivalModeModel);

        Audiance.Init();

        Singleton<GameMgr>.Instance.canBack = false;
        // The settings button hides over 0.1 s, and its sprite is swapped to the pause sprite
        // after the same 0.1 s, so the swap happens once the hide has run.
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () => {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        // Panels and hit buttons are sized from the screen before any start path shows them.
        Reset_ControlPanelToFitResolution();

        if (TechMgr.Datastore.GameDb.isTutorialPass)
        {
            // The tournament intro plays only when the rival ladder is finished, the tournament
            // has never been entered and the current mode is the tournament. The flag set next
            // makes it play once.
            if (TechMgr.Datastore.GameDb.IsRivalModeComplete && !TechMgr.Datastore.GameDb.isTournamentModeEnter && Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                TechMgr.Datastore.GameDb.isTournamentModeEnter = true;

                // The intro shows tournament rivals 10 and 11 with the "FFCB39" background.
                // Reset_EnterGame runs 2 s later, and the bridge hides 1 s after that, so the
                // match fades in behind the bridge first.
                StartCoroutine(Bridge.Tournament_BridgeShowWhenEnterGame(OGGameUtil.HexToColor("FFCB39"), RivalModeModel.GetRivalData(10), RivalModeModel.GetRivalData(11)));
                LeanTween.delayedCall(2, () => {
                    Reset_EnterGame();
                    LeanTween.delayedCall(1f, () => {
                        Bridge.BridgeHide();
                    });
                });
            }
            else
            {
                Reset_EnterGame();
            }
        }
        else
        {
            Reset_EnterTutorial();
            // The tutorial object is placed at sibling index 8 under the canvas. Its Init and the
            // table fade-in wait 0.7 s so the prefab is in place first.
            GameObject tutorialObj = Instantiate(ToturialPrefab, m_canvas.transform);
            tutorialObj.transform.SetSiblingIndex(8);
            tutorialObj.SetActive(true);
            LeanTween.delayedCall(0.7f, () => {
                LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
                tutorialObj.GetComponent<RivalModeTutorial>().Init(BTCore, Bridge, RivalModeModel, this);
            });
        }

        // Game-hack mode shows the win and lose shortcut buttons and also sets isTestingShareGIF,
        // which forces the share popup after every match win.
        if (Singleton<GameMgr>.Instance.isEnableGameHack)
        {
            GameHackWinBtnImage.gameObject.SetActive(true);
            GameHackLoseBtnImage.gameObject.SetActive(true);
            isTestingShareGIF = true;
        }
        else
        {
            GameHackWinBtnImage.gameObject.SetActive(false);
            GameHackLoseBtnImage.gameObject.SetActive(false);
            isTestingShareGIF = false;
        }
    }

    /// <summary>
    /// Runs when the view turns off. It unsubscribes exactly the handlers added in OnViewEnable,
    /// resets scores, colors, buttons and pads to their entry state, and stops every running
    /// coroutine and tween. It then lets Settings, Revive, Core, Bridge and ShareGIF reset
    /// themselves and destroys any Ending instance.
    /// </summary>
    protected override void OnViewDisable()
    {
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

        Revive.VideoReward_Delegate -= Revive_VideoReward;
        Revive.NoThanksBtnClick_Delegate -= Revive_NoThanksClick;

        ShareGIF.ShareComplete_Delegate -= Share_ShareSceneCloseAnim;
        ShareGIF.CancelShare_Delegate -= Share_ShareSceneCloseAnim;

        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

        PlayerScore = 0;
        EnemyScore = 0;
        RoundCount = 0;
        // The score texts are reset here directly, because the pad-flip coroutines that normally
        // write them are about to be stopped.
        PlayerScoreText.text = "0";
        EnemyScoreText.text = "0";

        isGamePause = false;

        PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
        PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
        DotText.color = OGGameUtil.HexToColor("161616FF");
        WinLoseBallText.text = string.Empty;

        TouchPanel.raycastTarget = false;

        EnemyScorePadImage.rectTransform.localScale = Vector3.one;
        PlayerScorePadImage.rectTransform.localScale = Vector3.one;

        // The Bridge is switched off and unpaused, and the audience unpaused, so a pause made
        // through Pause(true) does not carry into the next entry.
        Bridge.gameObject.SetActive(false);
        Bridge.Pause(false);
        Audiance.Pause(false);

        // The hit buttons stay active with transparent colors; ShowHitBtn later fades their alpha
        // back in.
        HitLeftBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitLeftBtnImage.gameObject.SetActive(true);
        HitRightBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitRightBtnImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.gameObject.SetActive(true);
        HitLeftBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitRightBtnShadowImage.gameObject.SetActive(true);
        HitRightBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
        HitLeftBtnText.color = OGGameUtil.HexToColor("16161600");
        HitRightBtnText.color = OGGameUtil.HexToColor("16161600");

        EnemyScorePadImage.gameObject.SetActive(true);
        PlayerScorePadImage.gameObject.SetActive(true);
        EnemyScoreText.gameObject.SetActive(true);
        PlayerScoreText.gameObject.SetActive(true);
        DotText.gameObject.SetActive(true);

        PlayerScorePadTopGroup.SetActive(false);
        PlayerScorePadBottomGroup.SetActive(false);

        // This ends LoseAnim, WinAnim, ReviveAnim, ShareSceneCloseAnim, the pad flips and the
        // Bridge coroutines started from this component. Without it, a running sequence could
        // change scores or stage order after the scene is left.
        StopAllCoroutines();

        // cancelAll drops every active LeanTween, including the delayedCall chains from
        // OnViewEnable, OnRetryBtnCLick and Reset_EnterGame, so none of them can fire into the
        // reset scene.
        LeanTween.cancelAll();

        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();

        if (Ending != null)
        {
            Destroy(Ending.gameObject);
        }

        Revive.ResetOnLeaveScene();

        BTCore.ResetOnLeaveScene();

        Bridge.ResetOnLeaveScene();

        ShareGIF.ResetOnLeaveScene();
    }

    /// <summary>
    /// Subscribed to Core's Set_FromBall_Delegate. It moves ManB to the ManBNextPos chosen in
    /// SetToBall, then either ends the point in the player's favour or starts a leg from ManB's
    /// lane to a lane of ManA's side. The leg's target comes from the standing-info table and the
    /// current round data, and its speed comes from the difficulty bias.
    /// </summary>
    public void SetFromBall()
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // Example: with Level_Goal() = 4, the fourth SetToBall raises RoundCount to 4, and this
        // check sends the next leg down the ManB-loses path instead of fetching round data.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            // Trail and sequence use the same key, built from lane codes: ManAHitPos "A2" and
            // ManBNextPos "B1" give "Lose-A2-B1 Image".
            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.SetLoseBallFrameInterval(0.04f);
            PlayerScore++;
            // The stored pivot goes up for every point won and down in Lose.
            // ChangeUserBiasPercentage subtracts a share of it from the base bias, so a winning
            // streak lowers UserBiasPercentage.
            TechMgr.Datastore.GameDb.BiasPercentagePivot++;
            // Started by name so WinAnim can end itself with StopCoroutine("WinAnim") when the
            // share popup or an ending takes over.
            StartCoroutine("WinAnim");
        }
        else
        {
            BTCore.SequenceState = Core.SequenceStates.From;
            // Fetches this point's round data for the current RoundCount. IsFromLeft, MovementType
            // and SpeedType below are read from it.
            CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
            MiddleFrameInterval = RivalModeModel.middleFrameInterval;
            PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
            // The bias is updated before the speeds are computed, because
            // SetUserSpeedByBiasPercentage reads UserBiasPercentage and overwrites both intervals
            // copied just above.
            ChangeUserBiasPercentage();
            SetUserSpeedByBiasPercentage();
            // Stages above 1 use the Galaxy standing table and earlier stages the Normal one. The
            // entry whose From equals ManB's lane gives the left or right target for ManA,
            // depending on CurRoundData.IsFromLeft.
            if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
            {
                if (CurRoundData.IsFromLeft)
                {
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
                }
                else
                {
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
                }
            }
            else
            {
                if (CurRoundData.IsFromLeft)
                {
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
                }
                else
                {
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToRight;
                }
            }

            // From lane B2 the table result is replaced by a roll: Random.Range(1, 4) returns 1, 2
            // or 3, so A1 is chosen 2 times in 3 and A3 1 time in 3.
            if (BTCore.ManBCurPos == "B2")
            {
                int rand = UnityEngine.Random.Range(1, 4);
                if (rand >= 2)
                {
                    BTCore.ManAHitPos = "A1";
                }
                else
                {
                    BTCore.ManAHitPos = "A3";
                }
            }

            // Legs from B2 or B3 are forced to Fast with SpeedType.Nothing. That skips the Slow
            // branch and ends in the plain else branch below, which sets 0.9 × MiddleFrameInterval
            // and scales PlayerSideFrameInterval by 0.9.
            if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
            {
                CurRoundData.MovementType = MovementType.Fast;
                CurRoundData.SpeedType = SpeedType.Nothing;
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
            }

            // Slow legs use the "-Slow" sequence key and two chained tweens on the frame interval.
            // First 0.4×M rises to M over 6×M seconds, then M moves to 0.024 over 5×M seconds.
            // With M = 0.03 that is 0.012 → 0.03 over 0.18 s, then 0.03 → 0.024 over 0.15 s.
            if (CurRoundData.MovementType == MovementType.Slow)
            {
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                LeanTween.value(gameObject, (float obj) =>
                {
                    BTCore.SetFromBallFrameInterval(obj);
                }, 
                MiddleFrameInterval * 0.4f,
                MiddleFrameInterval,
                MiddleFrameInterval * 6).setOnComplete(()=> 
                {
                    LeanTween.value(gameObject, (float obj) =>
                    {
                        BTCore.SetFromBallFrameInterval(obj);
                    },
                    MiddleFrameInterval,
                    0.024f,
                    MiddleFrameInterval * 5);
                });
            }
            else
            {
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
                // Impulse legs start with a smaller interval that drops as the stage rises. Stages
                // up to 3 use 0.40×M, 4–5 use 0.30×M, 6–7 use 0.27×M and 8 and up use 0.24×M. The
                // player-side interval is scaled by 0.7, or by 0.64 from stage 8.
                if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
                {
                    float impulseFrameInterval = MiddleFrameInterval * 0.7f; // 0.7
                    if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.40f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 
                        && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.30f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5
                        && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
                        PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
                    }
                }
                else
                {
                    // Every other non-slow leg starts at 0.9 × MiddleFrameInterval. The
                    // player-side interval gets the same 0.9 factor, which Touch_ManA_Table later
                    // applies when the ball lands on ManA's side.
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
                }
            }
        }
    }

    /// <summary>
    /// Subscribed to Core's Set_ToBall_Delegate, so it runs when ManA's return leg starts. It
    /// counts the rally, reads the next round's data, chooses ManB's next lane and the "To-"
    /// sequence, and sets the return speed by how early in the hit-back window the hit came.
    /// </summary>
    public void SetToBall()
    {
        // RoundCount rises here and not in SetFromBall, so the point ends right after the
        // Level_Goal()-th return by ManA.
        RoundCount++;
        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        // Flags the ball now in flight as the one ManB misses; the following SetFromBall reaches
        // the same RoundCount check and plays the "Lose-" sequence.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.IsManBLoseAtThisRound = true;
        }

        // Random.Range(0, 2) with integers returns 0 or 1, giving an even split between the left
        // and right targets of the table entry for ManAHitPos.
        int rand = UnityEngine.Random.Range(0, 2);
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (rand == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }
        else
        {
            if (rand == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }

        // A return from A2 always goes to B1, overriding the random pick.
        if (BTCore.ManAHitPos == "A2")
        {
            BTCore.ManBNextPos = "B1";
        }

        // ManB swings softly only when the next round is Slow and the ball is not headed to B3;
        // every other case gets a hard swing.
        if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3")
        {
            BTCore.IsSwingHard = false;
        }
        else
        {
            BTCore.IsSwingHard = true;
        }

        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        // Sweet-spot test: a hit before frame hitBackStartFrame + 6 counts. With hitBackStartFrame
        // = 10, frames up to 15 get the 0.4× interval and the force sound, and frame 16 or later
        // gets 0.7×. Both use the model's raw middleFrameInterval, not the bias-adjusted
        // MiddleFrameInterval.
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
            isHitSweetSpot = true;
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
            isHitSweetSpot = false;
        }
    }

    /// <summary>
    /// Subscribed to Core's Lose_Delegate, so it runs when the player loses the ball. It adds the
    /// enemy point, flashes the settings background, lowers the stored bias pivot (which raises
    /// UserBiasPercentage on the next rally) and starts LoseAnim by name so it can be stopped by
    /// name.
    /// </summary>
    public void Lose()
    {
        EnemyScore++;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        Singleton<GameMgr>.Instance.Settings.SetBgColor(Color.white, 0.3f);
        TechMgr.Datastore.GameDb.BiasPercentagePivot--;
        StartCoroutine("LoseAnim");
    }

    // ManA hit on table
    public void Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.0f);
                }
                else if (BTCore.ManBCurPos == "B2")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
                }
            }
            else
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
                }
                else if (BTCore.ManBCurPos == "B2")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
                }
            }
        }
        else
        {
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }
    }

    // ManB hit on table
    public void Touch_ManB_Table()
    {
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
    }

    /// <summary>
    /// Runs when Revive reports a watched reward video. It hides the revive panel, stops the
    /// miss-text tween and puts the table back to its start state: normal sprites, ManA and ManB at
    /// their A1/B1 coordinates, lanes A1/B1/A1 and the stage colors. ReviveAnim then removes the
    /// enemy's last point.
    /// </summary>
    public void Revive_VideoReward()
    {
        Revive.gameObject.SetActive(false);
        // The miss text may still be fading in from LoseAnim; cancelling its tweens before the
        // color is set below keeps that fade from overriding the reset.
        LeanTween.cancel(BTCore.MissHitInfoText.gameObject);

        BTCore.BallTrailImageTmp.enabled = false;
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        // These scaled coordinates are the A1 and B1 resting positions used again by
        // Reset_WinBall, Reset_Retry, Reset_WinGame and GoLeft; changing one set means changing
        // all of them.
        BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // The loss turned the backgrounds to "161616FF"; this puts back the stage color,
            // chosen the same way as in Reset_EnterGame.
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        // The score pads and texts go back to "161616FF" after LoseAnim set them to white.
        EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
        PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
        PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
        DotText.color = OGGameUtil.HexToColor("161616FF");
        WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

        // Started by name so it matches the other coroutines; ReviveAnim resumes play on its own,
        // with no further input needed.
        StartCoroutine("ReviveAnim");
    }

    public void Revive_NoThanksClick()
    {
        // Block All Player Input
        Singleton<GameMgr>.Instance.canBack = false;
        // The scene id is set back to the match scene, since the revive panel was on top of it.
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

        // After 0.5 s the loss bridge appears. Another 0.5 s later ManB's first-look image is
        // filled in for the rival being retried. These are the steps LoseAnim skipped when it
        // stopped itself to show the revive panel.
        LeanTween.delayedCall(0.5f, () => {
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                // The bridge gets the current rival plus the ones at index −1 and +1 of the
                // current stage, and a win word picked with Random.Range(0, Length), whose integer
                // upper bound is exclusive.
                StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)], RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)], RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
            }

            LeanTween.delayedCall(0.5f, () => {
                if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
                {
                    BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
                }
                else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
                {
                    BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
                }

                // The last tournament rival (stage 5) uses a different first-look image size;
                // every other rival uses 319 × 428. The same rule appears wherever this image is
                // set.
                if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                {
                    BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
                }
                else
                {
                    BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319f, 428f);
                }

                BTCore.ManBFirstLookImage.enabled = true;
                BTCore.ManBImage.enabled = false;
                BTCore.BallTrailImageTmp.enabled = false;
            });
        });
    }

    public void Share_ShareSceneCloseAnim()
    {
        // Share complete and share cancel both come here. Back navigation stays off while
        // ShareSceneCloseAnim runs the post-match steps that WinAnim stopped before.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
        StartCoroutine("ShareSceneCloseAnim");
    }

    public void RuleAlertOKBtnClick()
    {
        // Runs when the rule alert's OK is pressed, either at first entry (from Reset_EnterGame)
        // or after advancing to stage 5 (from WinAnim or ShareSceneCloseAnim). It finishes the
        // start sequence those paths left off.
        Singleton<GameMgr>.Instance.canBack = true;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
        // The alert is hidden now but destroyed only in the last callback, 2.65 s later, so
        // ruleGameObjTmp still points at a live object until then.
        ruleGameObjTmp.SetActive(false);
        LeanTween.delayedCall(0.15f, () => {
            Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
            Singleton<GameMgr>.Instance.canBack = true;
        });
        // StartRun comes 0.3 s after OK. The pads, hit buttons and first-look hop follow 2.35 s
        // later (1.35 + 1), the same delay Reset_EnterGame and OnRetryBtnCLick use after
        // StartRun(true).
        LeanTween.delayedCall(0.3f, () => {
            BTCore.StartRun(true);

            LeanTween.delayedCall(1.35f + 1, () => {
                  // The first-look image hops up 30 units and back over two 0.05 s legs, then
                  // gives way to the animated ManB image.
                  LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(()=> 
                  {
                      BTCore.ManBFirstLookImage.enabled = false;
                      BTCore.ManBImage.enabled = true;
                  });
                  LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
                  LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
                  LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
                  LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
                  LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
                  // Input is unblocked and the hit buttons are shown only here, so the player
                  // cannot swing during the intro.
                  TouchBlockEnable(false);
                  ShowHitBtn(1f);
                  Destroy(ruleGameObjTmp);
              });
        });
    }

    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        // Both arguments are ignored; setting the flag releases WinAnim's wait loop after the rate
        // prompt.
        isRateUsDone = true;
    }

    public void OnBtnClick()
    {
        // Swings in place without moving ManA's lane; GoLeft and GoRight are the lane-changing
        // inputs.
        BTCore.ManASwing();
    }

    /// <summary>
    /// Plays the lost-ball sequence. At once: hit buttons hidden, black theme, enemy pad flip and a
    /// "LOSE" caption. After 0.7 s: win and lose poses. Then it branches. A lost match offers a
    /// revive or shows the loss bridge; a lost point shows the miss reason and waits for a tap on
    /// TouchPanel (OnTouchPanelClick).
    /// </summary>
    IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Buttons are disabled at once, with no fade, so no further swing can be made during the
        // animation.
        HideHitBtnImmidiatly();

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);

        // ManA's sprite is swapped only when no swing is playing, so a swing that has started is
        // not cut off mid-frame. ManASwingSequenceTmp below makes the rest of that swing use the
        // black frames.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }

        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;

        BgImage.color = OGGameUtil.HexToColor("161616FF");

        PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
        PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
        PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor("161616FF");

        PlayerScorePadImage.color = Color.white;
        EnemyScorePadImage.color = Color.white;
        PlayerScoreText.color = Color.white;
        EnemyScoreText.color = Color.white;
        DotText.color = Color.white;
        WinLoseBallText.color = Color.white;

        EnemyScorePadTopImage.color = Color.white;
        EnemyScorePadDownImage.color = Color.white;
        EnemyScoreTopSideText.color = Color.white;
        EnemyScoreDownSideText.color = Color.white;

        // The pad shows the old score first; EnemyScorePadFlip writes the new EnemyScore halfway
        // through its flip.
        EnemyScoreText.text = (EnemyScore - 1) + string.Empty;
        StartCoroutine("EnemyScorePadFlip");

        PlayerScoreText.text = PlayerScore + string.Empty;

        // Stages 0–4 are played to 3 points and later stages to 5. At stage 2 with EnemyScore 3
        // the caption reads "LOSE A MATCH", and at EnemyScore 2 "LOSE A POINT". numOfAttempt rises
        // in both cases.
        if (TechMgr.Datastore.GameDb.OutterStageOrder <= 4)
        {
            if (EnemyScore == 3)
                WinLoseBallText.text = "LOSE A MATCH";
            else
                WinLoseBallText.text = "LOSE A POINT";
            Singleton<GameMgr>.Instance.numOfAttempt++;
        }
        else
        {
            if (EnemyScore == 5)
                WinLoseBallText.text = "LOSE A MATCH";
            else
                WinLoseBallText.text = "LOSE A POINT";
            Singleton<GameMgr>.Instance.numOfAttempt++;
        }

        WinLoseBallText.rectTransform.localPosition = new Vector3(0f, 740.25f, 0f);
        WinLoseBallText.enabled = true;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // Shake and surprise-face bounce run in parallel with the 0.7 s wait below.
        Singleton<OGAnimation>.Instance.Shake(EnemyScorePadTotalGroup.gameObject, 0.2f, 0.4f);
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Input stays blocked from here until a restart path calls TouchBlockEnable(false).
        TouchBlockEnable(true);

        // ManA's pose position depends on its lane; A2 and A3 share the centre spot. ManB's B2 and
        // B3 also share one spot.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }
        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        // The swing images are hidden and replaced by the win/lose pose images, whose size is
        // taken from the new sprites with SetNativeSize.
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
        BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;
        
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);

        // isLose turns true only after the poses are shown. OnTouchPanelClick and OnRetryBtnCLick
        // do nothing before this point.
        isLose = true;

        // Losses are counted per stage and player score, at index stage × 5 + PlayerScore; stage 3
        // with 2 player points bumps entry 17. SetUserLevel reads entry 0.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;

        // Match lost. The per-stage loss count raised below feeds WinAnim's share-popup test,
        // which fires once it reaches 5.
        if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && EnemyScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && EnemyScore == 5))
        {
            TechMgr.Analytics.PostDataToServerIfOk();

            TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

            // The caption fades out at 1.5 s, while the coroutine waits the same 1.5 s before
            // saving.
            LeanTween.delayedCall(1.5f, () => {
                LeanTween.textAlpha(WinLoseBallText.rectTransform, 0f, 0.25f).setOnComplete(() => {
                    WinLoseBallText.enabled = false;
                });
            });
            yield return new WaitForSeconds(1.5f);

            TechMgr.Datastore.SaveGameDbToDiskIfOk();

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            GoLeftPanel.enabled = false;
            GoRightPanel.enabled = false;

            // Back navigation and the settings button are taken away for the revive or bridge that
            // follows.
            Singleton<GameMgr>.Instance.canBack = false;
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
            // A revive is offered when the player was one point from the target (2 at stages 0–4;
            // 3 or 4 at stages 5 and up), this match has not used a revive, the stage is above 0
            // and an ad video is available. IsTestingRevive forces it. Example: stage 6 at 4–5
            // qualifies.
            if ((((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 2) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && (PlayerScore == 3 || PlayerScore == 4)))
                && (!isThisMatchAlreadyRevive && TechMgr.Datastore.GameDb.OutterStageOrder > 0 && TechMgr.Ad.HasVideo())) || Singleton<GameMgr>.Instance.IsTestingRevive)
            {
                // The flag allows one revive per match; Reset_WinGame, Reset_Retry,
                // Reset_EnterGame and Reset_EnterTutorial clear it.
                isThisMatchAlreadyRevive = true;
                Revive.gameObject.SetActive(true);
                Revive.BallImage.rectTransform.localPosition = new Vector3(0f, 496.5f, 0f);
                Revive.ShowUpReviveScene();
                // StopCoroutine on itself takes effect at the next yield, so the bridge code below
                // does not run. Revive_VideoReward or Revive_NoThanksClick carry on from the
                // revive panel.
                StopCoroutine("LoseAnim");
                yield return new WaitForEndOfFrame();
            }
            else
            {
                // An interstitial is requested only when no revive was used this match.
                if (!isThisMatchAlreadyRevive)
                {
                    Singleton<GameMgr>.Instance.ShowInterStitialWithCondition();
                }
            }

            // Loss bridge for the current rival, then after 0.5 s ManB's first-look sprite is set
            // for the retry that OnRetryBtnCLick starts.
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)], RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
                yield return new WaitForSeconds(0.5f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                StartCoroutine(Bridge.BridgeShowUpWhenLose(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), RivalModeModel.RivalWinWord[UnityEngine.Random.Range(0, RivalModeModel.RivalWinWord.Length)], RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
                yield return new WaitForSeconds(0.5f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
            }

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
            }
            else
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319f, 428f);
            }

            // The banner request and first-look image come after the bridge call; ManBImage and
            // the trail are hidden until the retry hop swaps them back.
            Singleton<GameMgr>.Instance.ShowBannerWithCondition();
            BTCore.ManBFirstLookImage.enabled = true;
            BTCore.ManBImage.enabled = false;
            BTCore.BallTrailImageTmp.enabled = false;
            yield return new WaitForSeconds(1.1f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
        }
        else
        {
            // Point lost, match still on: TouchPanel now takes taps, so OnTouchPanelClick can
            // restart the point at any moment from here, stopping this coroutine.
            TouchPanel.raycastTarget = true;
            TouchBlockEnable(false);
            yield return new WaitForSeconds(0.5f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            // "missed!" fades in first. If Core recorded a reason, it is replaced 0.53 s later by
            // the matching text; with MissHitState.None the plain "missed!" stays.
            BTCore.MissHitInfoText.color = Color.white;
            BTCore.MissHitInfoText.text = "missed!";
            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
            yield return new WaitForSeconds(0.35f);
            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
            if (BTCore.MissHitInfo != Core.MissHitState.None)
            {
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0f, 0.18f);
                yield return new WaitForSeconds(0.18f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                switch (BTCore.MissHitInfo)
                {
                    case Core.MissHitState.TooLate:
                        BTCore.MissHitInfoText.text = "Hit too late!";
                        break;
                    case Core.MissHitState.TooEarly:
                        BTCore.MissHitInfoText.text = "Hit too early!";
                        break;
                    case Core.MissHitState.WrongSide:
                        BTCore.MissHitInfoText.text = "Wrong side!";
                        break;
                }
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1f, 0.18f);
            }

            // After 2 s the miss text fades and the restart prompt fades in over 1 s.
            yield return new WaitForSeconds(2f);
            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0f, 0.18f);
            yield return new WaitForSeconds(0.2f);
            LeanTween.textAlpha(BTCore.TapToRestartText.rectTransform, 1f, 1f);
        }

        // Reached by both branches unless the coroutine was stopped first, for example by the
        // revive path or by OnTouchPanelClick.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Plays the won-ball sequence. It shows poses, flips the player pad and then branches. A won
    /// match shows the audience and perhaps the share popup, then the bridge, rate prompt, ending
    /// or next rival, reloads the level and restarts play. A won point reloads level odds for the
    /// new score and restarts the rally.
    /// </summary>
    IEnumerator WinAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // ManB's surprise image shows first; the win/lose poses replace it after 1.1 s.
        BTCore.ManBSurpriseImage.enabled = true;

        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }
        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
                break;
        }

        TouchBlockEnable(true);

        yield return new WaitForSeconds(1.1f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // ManA takes the normal win sprite and ManB the lose sprite; the player's pose hops twice.
        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();

        yield return new WaitForSeconds(0.15f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // The caption starts transparent at y 685 and rises to 740.25 as it fades in; later it
        // moves on to 840.25 as it fades out.
        WinLoseBallText.rectTransform.localPosition = new Vector3(0f, 685f, 0f);
        WinLoseBallText.color = OGGameUtil.HexToColor("16161600");
        WinLoseBallText.enabled = true;

        // Match won: 3 points at stages 0–4, 5 points later. GameHack_Win sets PlayerScore to this
        // target to reach this branch directly.
        if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5))
        {
            TechMgr.Analytics.PostDataToServerIfOk();

            WinLoseBallText.text = "WIN A MATCH";
            StartCoroutine("PlayerScorePadFlip");

            yield return new WaitForSeconds(0.3f);

            // The player pad swells to 1.2× with an elastic ease; Reset_WinGame puts its scale
            // back to 1.
            LeanTween.scale(PlayerScorePadImage.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.6f).setEase(LeanTweenType.easeOutElastic);

            yield return new WaitForSeconds(0.25f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
            LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
            // Buttons fade over 0.5 s here, unlike the instant hide on a won point.
            HideHitBtnManually();

            Audiance.gameObject.SetActive(true);
            Singleton<GameMgr>.Instance.canBack = false;
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);

            // Odd stages show the Middle audience pattern and play the cheer 0.2 s later; even
            // stages show the Common pattern with the cheer at once.
            if (TechMgr.Datastore.GameDb.OutterStageOrder % 2 == 1)
            {
                Audiance.Show(RivalModeAudiance.Pattern.Middle);
                yield return new WaitForSeconds(0.2f);
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Herray);
            }
            else
            {
                Audiance.Show(RivalModeAudiance.Pattern.Common);
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Herray);
            }

            yield return new WaitForSeconds(0.5f);

            TechMgr.Datastore.SaveGameDbToDiskIfOk();

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }
        }
        else
        {
            // Won point: the caption and pad flip run together, buttons vanish at once, and the
            // long pad group pulses to 1.2× and back.
            WinLoseBallText.text = "WIN A POINT";
            StartCoroutine("PlayerScorePadFlip");

            HideHitBtnImmidiatly();

            LeanTween.textAlpha(WinLoseBallText.rectTransform, 1f, 0.25f);
            LeanTween.moveLocalY(WinLoseBallText.gameObject, 740.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
            yield return new WaitForSeconds(0.35f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            LeanTween.scale(PlayerScorePadLongGroup.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.1f).setLoopPingPong(1);
        }

        yield return new WaitForSeconds(0.8f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        LeanTween.moveLocalY(WinLoseBallText.gameObject, 840.25f, 0.25f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(WinLoseBallText.rectTransform, 0f, 0.25f);

        // The same match-won test as above decides whether to continue with the between-match flow
        // or just restart the rally.
        if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && PlayerScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && PlayerScore == 5))
        {
            yield return new WaitForSeconds(0.4f);
            Audiance.Hide();
            yield return new WaitForSeconds(0.15f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // Share GIF Logic
            if (((TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder] >= 5) 
                || (TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder - TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp >= 3))
                && (TechMgr.Datastore.GameDb.OutterStageOrder != 5 
                && TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder!= 9
                && TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder != 14) || isTestingShareGIF)
            {
                // Share popup gate, passed when either the player lost this stage 5 or more times
                // or at least 3 stages (OutterStageOrder + OGTournamentStageOrder) have passed
                // since the last popup. The stage must also not be 5 and the sum not 9 or 14.
                // isTestingShareGIF overrides all of it. Example: sum 3, last 0 → shown.
                TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp = TechMgr.Datastore.GameDb.OutterStageOrder + TechMgr.Datastore.GameDb.OGTournamentStageOrder;
                ShareGIF.gameObject.SetActive(true);
                ShareGIF.gameObject.transform.localPosition = new Vector3(2000, 0, 0);

                // RivalMode_CurShareGIFIndex Counter Check
                if (TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex > TechMgr.Remote.Config.FBPostCount)
                {
                    // The index goes back to 0 only when it exceeds the remote FBPostCount; with
                    // FBPostCount 7 the entries cycle 0 to 7.
                    TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex = 0;
                }

                // Each case passes a title, body text, frame set, 0.075, its own index, a
                // remote-config link and a Like or Share action to ShareGIF.SetShareGIF.
                switch (TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex)
                {
                    case 0:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "This is the Ping Pong King Dance.\nLike it on our Facebook?",
                                 GIF_BoxStep,
                                 0.075f,
                                 0,
                                TechMgr.Remote.Config.FBPostLink_BoxStep,
                                 ShareGIF.ActionType.Like);
                        break;
                    case 1:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "Share this funny GIF on Facebook.\nYour friends will laugh, I promise.",
                                 GIF_TwistingBum,
                                 0.075f, 1,
                                TechMgr.Remote.Config.FBPostLink_TwistingBum,
                                 ShareGIF.ActionType.Share);
                        break;
                    case 2:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "We worked for six sleepless months on the game.\nLike us on Facebook?",
                                 GIF_HandUpDown,
                                 0.075f, 2,
                                TechMgr.Remote.Config.FBPostLink_HandUpDown,
                                 ShareGIF.ActionType.Like);
                        break;
                    case 3:
                        ShareGIF.SetShareGIF("Special Move",
                               "Spread the joy!\nShare this special move to your friends on Facebook!",
                                 GIF_A3Ball,
                                 0.075f, 3,
                                TechMgr.Remote.Config.FBPostLink_A3Cut,
                                 ShareGIF.ActionType.Share);
                        break;
                    case 4:
                        ShareGIF.SetShareGIF("<color=\"#7FE0EAFF\">Like</color> us?",
                                "This is a great game, but we don't have enough players.\nLike us to spread the game to the world?",
                                 GIF_LikeUs,
                                 0.075f, 4,
                                TechMgr.Remote.Config.FBFansPageLink,
                                 ShareGIF.ActionType.Like);
                        // Case 4 alone also runs the thumb animation after setting its content.
                        ShareGIF.ShowThumbAnim();
                        break;
                    case 5:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "I can beat you with my legs anytime.\nCute? Share, please.",
                                 GIF_CatchTheBall,
                                 0.075f, 5,
                                TechMgr.Remote.Config.FBPostLink_CatchTheBall,
                                 ShareGIF.ActionType.Share);
                        break;
                    case 6:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "Ping Pong vs Kong Fu.\nShare if you like it.",
                                 GIF_KungFu,
                                 0.075f, 6,
                                TechMgr.Remote.Config.FBPostLink_KungFu,
                                 ShareGIF.ActionType.Share);
                        break;
                    case 7:
                        ShareGIF.SetShareGIF("Today's <color=\"#FFCB39FF\">GIF</color>",
                                "Ballet and Ping Pong.\nLove the idea? Share plz.",
                                 GIF_Ballet,
                                 0.075f, 7,
                                TechMgr.Remote.Config.FBPostLink_Ballet,
                                 ShareGIF.ActionType.Share);
                        break;
                }

                // Advanced after use, so the next popup shows the following entry; the value lives
                // in GameDb.
                TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex++;

                // ShareGIF starts at x 2000 (set above) before ShowShareScene runs.
                ShareGIF.ShowShareScene();

                // WinAnim ends here. Closing or finishing the share runs ShareSceneCloseAnim,
                // which repeats the rest of the between-match flow below.
                StopCoroutine("WinAnim");
                yield return new WaitForEndOfFrame();
            }
            // Share GIF Logic

            Bridge.gameObject.SetActive(true);

            // Players, table, poses and score pads all fade out over 0.3 s while the Bridge is
            // switched on.
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);

            LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
            LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);

            LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.3f);
            LeanTween.textAlpha(DotText.rectTransform, 0f, 0.3f);

            Singleton<GameMgr>.Instance.canBack = false;
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

            yield return new WaitForSeconds(0.5f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // ManB is parked at x 2500 × UIScaleFactor; the slide-in below moves it back to 543.9
            // × UIScaleFactor.
            BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500f * Singleton<GameMgr>.Instance.UIScaleFactor, BTCore.ManBImage.rectTransform.localPosition.y, 0f);

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
            }

            yield return new WaitForSeconds(0.5f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // The defeated rival is shown with its lose sprite on the bridge 1 s after the bridge
            // starts.
            BTCore.BallTrailImageTmp.enabled = false;

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder));
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder));
            }

            yield return new WaitForSeconds(1.5f);

            // OutterStageOrder is not yet advanced here, so this runs after winning stage 5. The
            // loop yields one frame at a time until onRateUsAlertClosedDelegate sets isRateUsDone.
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
            {
                TechMgr.Datastore.GameDb.NumOfRateUsShow++;
                TechMgr.RateUs.ShowRateUs();
                // The flag is cleared after ShowRateUs is called and before the wait loop starts.
                isRateUsDone = false;

                while (!isRateUsDone)
                {
                    yield return WaitForEndOfFrameDelay;
                }
            }

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            yield return new WaitForSeconds(0.3f); // 0.3f for wait rate us close

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                // Final Check Wheather User Complete Game - Rival Mode
                if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    // Winning stage 9 of the rival ladder marks both completion flags and shows
                    // the rival ending.
                    TechMgr.Datastore.GameDb.isAllLevelComplete = true;
                    TechMgr.Datastore.GameDb.IsRivalModeComplete = true;

                    Ending = Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
                    // The ending is placed one sibling above the Bridge so it draws over it; after
                    // 2 s the bridge hides and WinAnim stops itself.
                    Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
                    Ending.gameObject.SetActive(true);
                    Ending.Show_RivalModeEnding();
                    yield return new WaitForSeconds(2f);
                    if (isGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    Bridge.BridgeHide();
                    StopCoroutine("WinAnim");
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    // Other stages scroll the bridge to the next challenger, the rival at index
                    // stage + 1.
                    Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
                }

                // Scores are zeroed before LoadLevelProb, so the level index below uses
                // PlayerScore 0.
                Reset_WinGame();

                // The stage is capped at 9. Example: winning stage 3 advances to 4 and loads level
                // index 20.
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 9)
                {
                    TechMgr.Datastore.GameDb.OutterStageOrder++;
                }
                RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + (PlayerScore));
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                // Final Check Wheather User Complete Game - Tournament Mode
                if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                {
                    // Winning tournament stage 5 marks the tournament done and shows its ending in
                    // the same way as the rival ending.
                    TechMgr.Datastore.GameDb.isTournamentModeComplete = true;
                    Ending = Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
                    Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
                    Ending.gameObject.SetActive(true);
                    Ending.Show_TournamentEnding();
                    yield return new WaitForSeconds(2f);
                    if (isGamePause)
                    {
                        yield return WaitForEndOfFrameDelay;
                    }
                    Bridge.BridgeHide();
                    StopCoroutine("WinAnim");
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    Bridge.ChangeToNextChallenger(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder, RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1));
                }

                Reset_WinGame();

                if (TechMgr.Datastore.GameDb.OGTournamentStageOrder < 5)
                {
                    TechMgr.Datastore.GameDb.OGTournamentStageOrder++;
                }
                // Tournament levels start at 50: advancing to tournament stage 2 loads 60.
                RivalModeModel.LoadLevelProb(50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 + (PlayerScore));
            }

            // RoundCount restarts for the first point of the new match, and the advanced stage is
            // saved.
            RoundCount = 0;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();

            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                // The rival label counts down: stage 0 shows "#10" and stage 9 shows "#1".
                // Tournament rivals show BackTextInMenu instead.
                BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
                BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
                BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
            }
            BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
            BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");

            // Backgrounds switch to the new stage's color while the bridge still covers the table.
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
                BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
                BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
            }
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
            }
            else
            {
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319f, 428f);
            }
            // The first-look image stands in for ManB until the hop after StartRun swaps them.
            BTCore.ManBFirstLookImage.enabled = true;
            // ManB's group and the top bar are parked at x 1500 and slide to 0 once the bridge
            // hides.
            BTCore.ManBGroup.transform.localPosition = new Vector3(1500, 161, 0f);
            BTCore.ManBImage.enabled = false;
            TopGroup.transform.localPosition = new Vector3(1500, 0f, 0f);

            yield return new WaitForSeconds(1.5f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            Bridge.BridgeHide();
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);

            yield return new WaitForSeconds(0.5f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // Both groups and ManB's image slide in over 0.7 s with an overshoot ease.
            LeanTween.moveLocalX(TopGroup, 0f, 0.7f).setEase(LeanTweenType.easeOutBack); // (1500, 1500) (0, 0) slide in
            LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.7f).setEase(LeanTweenType.easeOutBack);

            // After advancing, stage 5 is the first stage played to 5 points, so the rule alert is
            // shown and WinAnim stops; RuleAlertOKBtnClick then starts the match.
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
            {
                yield return new WaitForSeconds(0.7f);

                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }

                // The alert sits at sibling index 10 under the canvas, its "Alert Group" child is
                // scaled by UIScaleFactor, and it slides in from x −1500.
                ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
                ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
                ruleGameObjTmp.transform.SetSiblingIndex(10);
                ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

                RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();

                // OK is wired to RuleAlertOKBtnClick, which relies on ruleGameObjTmp having been
                // set on the line above.
                alert.OKBtnClickDelegate += RuleAlertOKBtnClick;

                alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
                alert.PlayerScoreText.text = "5";

                // Back navigation turns on only when the slide-in is done, with the scene id set
                // to the rule view.
                LeanTween.moveLocalX(ruleGameObjTmp, 0f, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                // Both pulses loop with a count of −1, so they repeat until the alert object is
                // destroyed.
                LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
                LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

                StopCoroutine("WinAnim");
                yield return new WaitForEndOfFrame();
            }

            Singleton<GameMgr>.Instance.ShowBannerWithCondition();
            Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.5f);

            yield return new WaitForSeconds(0.9f);

            // Back navigation comes back 0.9 s after the settings button starts to reappear.
            Singleton<GameMgr>.Instance.canBack = true;

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // Play starts, and 2.2 s later input is unblocked, hit buttons and pads fade in and
            // ManB's first-look image hops into the live sprite.
            BTCore.StartRun(true);

            yield return new WaitForSeconds(2.2f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            TouchBlockEnable(false);
            ShowHitBtn(1f);
            LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
            LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
            LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
            LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
            LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
            LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() => {
                BTCore.ManBFirstLookImage.enabled = false;
                BTCore.ManBImage.enabled = true;
            });
        }
        else
        {
            yield return new WaitForSeconds(0.25f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // A won point inside a match loads index stage * 5 + PlayerScore; stage 1 at 2 points
            // loads 7. Tournament levels start at 50, so tournament stage 2 at 2 points loads 62.
            RivalModeModel.LoadLevelProb((Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode ? 50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 : TechMgr.Datastore.GameDb.OutterStageOrder * 5) + (PlayerScore));
            // After the first point won at stage 0 the player is classified by past losses;
            // SetUserLevel sets UserLevelType and its starting bias.
            if(TechMgr.Datastore.GameDb.OutterStageOrder == 0 && PlayerScore == 1)
            {
                SetUserLevel();
            }
            RoundCount = 0;
            // Positions and lanes reset to A1/B1 for the next point; scores are kept.
            Reset_WinBall();

            yield return new WaitForSeconds(0.35f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            // A won point restarts with StartRun(false), while new matches, revives and retries
            // use StartRun(true).
            BTCore.StartRun(false);

            yield return new WaitForSeconds(0.25f);

            if (isGamePause)
            {
                yield return WaitForEndOfFrameDelay;
            }

            TouchBlockEnable(false);
            ShowHitBtn(1f);
        }
    }

    IEnumerator ReviveAnim()
    {
        // Resumes play after a rewarded revive. A finger graphic slides in and flips the enemy pad
        // back one point, then EnemyScore is lowered. The level sequence is remade, the run
        // restarts, and input returns 1.75 s later.
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
        ReviveFingerImage.gameObject.SetActive(true);
        // The finger starts as the first sibling, behind the pads, and becomes the last sibling
        // 0.81 s in, so it draws over the pad as the flip happens.
        ReviveFingerImage.transform.SetAsFirstSibling();
        // Revives are counted per rival-ladder stage in GameDb.
        TechMgr.Datastore.GameDb.ReviveCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

        LeanTween.moveLocalX(ReviveFingerImage.gameObject, 583f, 0.7f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.75f);

        LeanTween.moveLocalY(ReviveFingerImage.gameObject, 940f, 0.12f);

        // The flip-back starts about 0.86 s before EnemyScore is lowered, so it reads the old
        // score. From 5 it shows 5 and flips to 4, matching the value EnemyScore has once lowered.
        StartCoroutine("EnemyScorePadFlipBack");

        yield return new WaitForSeconds(0.06f);

        ReviveFingerImage.transform.SetAsLastSibling();

        yield return new WaitForSeconds(0.3f);

        // After the finger leaves to x 1500, its y is set to 833 with x kept.
        LeanTween.moveLocalX(ReviveFingerImage.gameObject, 1500f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(delegate { ReviveFingerImage.transform.localPosition = new Vector3(ReviveFingerImage.transform.localPosition.x, 833f, 0); });

        yield return new WaitForSeconds(0.5f);

        // The lowered score is set 1.61 s after the coroutine starts (0.75 + 0.06 + 0.3 + 0.5),
        // after the flip-back has finished.
        EnemyScore--;
        RoundCount = 0;

        // RoundCount and the level sequence are rebuilt, the run is stopped and started fresh, and
        // TouchPanel stops taking taps.
        RivalModeModel.RemakeLevelGroupSequence();
        BTCore.StopRun();
        BTCore.StartRun(true);

        TouchPanel.raycastTarget = false;

        yield return new WaitForSeconds(1.75f);

        // Controls come back 1.75 s after the restart.
        Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
        TouchBlockEnable(false);
        ShowHitBtn(1f);
    }

    IEnumerator ShareSceneCloseAnim()
    {
        // Continues the flow WinAnim left when it showed the share popup: fade out, bridge with
        // the beaten rival, ending or next challenger, stage advance, level reload and slide-in,
        // then either the stage-5 rule alert or the match restart.
        ShareGIF.gameObject.SetActive(false);
        Bridge.gameObject.SetActive(true);

        LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);

        LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.TableImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.ManBImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.ManAWinLoseImage.rectTransform, 0f, 0.3f);
        LeanTween.alpha(BTCore.ManBWinLoseImage.rectTransform, 0f, 0.3f);

        LeanTween.alpha(EnemyScorePadImage.rectTransform, 0f, 0.25f);
        LeanTween.alpha(PlayerScorePadImage.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(EnemyScoreText.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(PlayerScoreText.rectTransform, 0f, 0.25f);
        LeanTween.textAlpha(DotText.rectTransform, 0f, 0.25f);

        yield return new WaitForSeconds(0.5f);

        // ManB is parked off-screen right, as in WinAnim, for the later slide-in.
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(2500f * Singleton<GameMgr>.Instance.UIScaleFactor, BTCore.ManBImage.rectTransform.localPosition.y, 0f);

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder - 1), RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1)));
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            StartCoroutine(Bridge.BridgeShowUp(0.2f, OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder - 1), RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1)));
        }

        yield return new WaitForSeconds(0.5f);

        BTCore.BallTrailImageTmp.enabled = false;

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder));
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            Bridge.ChangeMiddleEnemyToLoseSprite(RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder));
        }

        // This path waits 1.5 s and then 0.3 s with no rate prompt and no pause checks in between.
        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(0.3f);

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Final Check Wheather User Complete Game - Rival Mode
            if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
            {
                // Final-stage handling is the same as in WinAnim: flags set, ending placed over
                // the Bridge, then this coroutine stops itself.
                TechMgr.Datastore.GameDb.isAllLevelComplete = true;
                TechMgr.Datastore.GameDb.IsRivalModeComplete = true;

                Ending = Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
                Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
                Ending.gameObject.SetActive(true);
                Ending.Show_RivalModeEnding();
                yield return new WaitForSeconds(2f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                Bridge.BridgeHide();
                StopCoroutine("ShareSceneCloseAnim");
                yield return new WaitForEndOfFrame();
            }
            else
            {
                Bridge.ChangeToNextChallenger(TechMgr.Datastore.GameDb.OutterStageOrder, RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder + 1));
            }

            // Scores are reset before the stage advances, so the level index is stage × 5 + 0;
            // moving to stage 6 loads 30.
            Reset_WinGame();

            if (TechMgr.Datastore.GameDb.OutterStageOrder < 9)
            {
                TechMgr.Datastore.GameDb.OutterStageOrder++;
            }
            RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + (PlayerScore));
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            // Final Check Wheather User Complete Game - Tournament Mode
            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            {
                TechMgr.Datastore.GameDb.isTournamentModeComplete = true;
                Ending = Instantiate(EndingPrefab, m_canvas.transform).GetComponent<RivalModeEnding>();
                Ending.gameObject.transform.SetSiblingIndex(Bridge.gameObject.transform.GetSiblingIndex() + 1);
                Ending.gameObject.SetActive(true);
                Ending.Show_TournamentEnding();
                yield return new WaitForSeconds(2f);
                if (isGamePause)
                {
                    yield return WaitForEndOfFrameDelay;
                }
                Bridge.BridgeHide();
                StopCoroutine("ShareSceneCloseAnim");
                yield return new WaitForEndOfFrame();
            }
            else
            {
                Bridge.ChangeToNextChallenger(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder, RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder + 1));
            }

            Reset_WinGame();

            if (TechMgr.Datastore.GameDb.OGTournamentStageOrder < 5)
            {
                TechMgr.Datastore.GameDb.OGTournamentStageOrder++;
            }
            // Tournament index as in WinAnim: 50 + stage × 5 + 0.
            RivalModeModel.LoadLevelProb(50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 + (PlayerScore));
        }

        // The new match starts with RoundCount 0, and GameDb is saved with the advanced stage.
        RoundCount = 0;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
        }
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];
        }
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
        }
        else
        {
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319f, 428f);
        }
        // The first-look image stands in for ManB while its group and the top bar are parked at x
        // 1500.
        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBGroup.transform.localPosition = new Vector3(1500, 161, 0f);
        BTCore.ManBImage.enabled = false;
        TopGroup.transform.localPosition = new Vector3(1500, 0f, 0f);

        // Match-completion analytics are posted here, once the advance has been saved.
        TechMgr.Analytics.PostDataToServerIfOk();

        yield return new WaitForSeconds(1.5f);

        // Pads, score texts and table fade back in 1.5 s later, while the bridge hides.
        Bridge.BridgeHide();
        LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
        LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
        yield return new WaitForSeconds(0.5f);

        LeanTween.moveLocalX(TopGroup, 0f, 0.7f).setEase(LeanTweenType.easeOutBack); // (1500, 1500) (0, 0) slide in
        LeanTween.moveLocalX(BTCore.ManBGroup.gameObject, 0f, 0.7f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocalX(BTCore.ManBImage.gameObject, 543.9f * Singleton<GameMgr>.Instance.UIScaleFactor, 0.7f).setEase(LeanTweenType.easeOutBack);

        // Reaching stage 5 shows the 5-point rule alert and stops this coroutine;
        // RuleAlertOKBtnClick finishes the start.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
        {
            yield return new WaitForSeconds(0.8f);
               
            ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
            ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            ruleGameObjTmp.transform.SetSiblingIndex(10);
            ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

            RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();

            alert.OKBtnClickDelegate += RuleAlertOKBtnClick;

            alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
            alert.PlayerScoreText.text = "5";

            LeanTween.moveLocalX(ruleGameObjTmp, 0f, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
                Singleton<GameMgr>.Instance.canBack = true;
            });
            LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
            LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);

            StopCoroutine("ShareSceneCloseAnim");
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.9f);

        // Play starts 0.9 s after the slide; back navigation returns 0.8 s later and the controls
        // 1.4 s after that.
        BTCore.StartRun(true);

        Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);

        yield return new WaitForSeconds(0.8f);

        Singleton<GameMgr>.Instance.canBack = true;

        yield return new WaitForSeconds(1.4f);

        TouchBlockEnable(false);
        ShowHitBtn(1f);
        LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
        LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
        LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
        // ManB's first-look image hops, then the animated ManB image takes over.
        LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() => {
            BTCore.ManBFirstLookImage.enabled = false;
            BTCore.ManBImage.enabled = true;
        });
    }

    /// <summary>
    /// Both the GameObject and the Image component follow the flag, so a blocked state covers input
    /// even if only one of them was changed elsewhere.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Sets the three frame intervals for the coming rally. Each is first interpolated between a
    /// lower and an upper bound by UserBiasPercentage, then multiplied by a factor chosen by
    /// UserLevelType and stage. With UserLevelType 0 the switch has no case and the interpolated
    /// values stay as they are.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        // These bounds replace the field initialisers on every call, so changes to the speed range
        // go here.
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.04f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // Linear blend: at bias 0.3 the enemy side is 0.024 + 0.043 × 0.3 = 0.0369, the middle
        // 0.017 + 0.023 × 0.3 = 0.0239, and the player side 0.022 + 0.045 × 0.3 = 0.0355.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        // The step passed to BiasFormula is stage × 5 + PlayerScore, minus an offset for later
        // stage bands. Mathf.Lerp clamps its fraction to 0–1, so a step below 0 gives the start
        // value and a step past totalstep gives the end value.
        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            case 1:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    // Example, level 1 at stage 1 with 2 points: step 7 of 15, so the middle
                    // factor is Lerp(1, 0.88, 0.467) ≈ 0.944; with the middle interval at 0.0239
                    // the result is ≈ 0.0226.
                    MiddleFrameInterval *= BiasFormula(1f, 0.88f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    // Stages 3–4 shift the step by 15 over 30 steps: stage 3 with 1 point is step
                    // 1 of 30, giving a middle factor ≈ 0.877 for level 1.
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.8f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.9f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.9f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Level 1 offsets stages 5–6 by 25: stage 5 with 0 points starts at step 0
                    // (factor 0.80), and stage 6 with 4 points is step 9 of 40.
                    MiddleFrameInterval *= BiasFormula(0.80f, 0.71f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 25, 40);
                    PlayerSideFrameInterval *= BiasFormula(0.90f, 0.71f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 25, 40);
                    EnemySideFrameInterval *= BiasFormula(0.90f, 0.71f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 25, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    // From stage 7 on, fixed factors are used for each stage instead of the step
                    // interpolation.
                    MiddleFrameInterval *= 0.69f;
                    PlayerSideFrameInterval *= 0.7f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.66f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;
            // Level 2 uses the same stage bands with milder middle factors than level 1.
            case 2:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Levels 2–4 offset stages 5–6 by 45. Stage 6 with 2 points gives step −13,
                    // which Lerp clamps to 0, so the start values 0.88 and 0.95 apply throughout
                    // these stages.
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.74f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.74f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.74f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.73f;
                    PlayerSideFrameInterval *= 0.7f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.66f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.72f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }



                break;
            // Level 3 matches level 2 for stages 0–4 and then uses higher end factors and fixed
            // factors.
            case 3:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.78f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.76f;
                    PlayerSideFrameInterval *= 0.76f;
                    EnemySideFrameInterval *= 0.76f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.68f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.74f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;
            // Level 4 matches level 3 except for the enemy-side end factor in stages 5–6.
            case 4:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 15, 30);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5
                    && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.76f, (TechMgr.Datastore.GameDb.OutterStageOrder * 5) + PlayerScore - 45, 40);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.76f;
                    PlayerSideFrameInterval *= 0.76f;
                    EnemySideFrameInterval *= 0.76f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
                {
                    MiddleFrameInterval *= 0.68f;
                    PlayerSideFrameInterval *= 0.68f;
                    EnemySideFrameInterval *= 0.74f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
                {
                    MiddleFrameInterval *= 0.64f;
                    PlayerSideFrameInterval *= 0.64f;
                    EnemySideFrameInterval *= 0.72f;
                }
                break;
        }
    }

    /// <summary>
    /// Classifies the player once, after the first point won at stage 0. It counts tutorial retries
    /// plus StageRetryCount[0], the losses at stage 0 with PlayerScore 0. 0–1 gives level 1 at bias
    /// 0.30, 2 gives level 2 at 0.45, 3 gives level 3 at 0.45, and 4 or more gives level 4 at 0.7.
    /// The result is saved at once.
    /// </summary>
    public void SetUserLevel()
    {
        // StageRetryCount[0] is the entry LoseAnim raises at stage 0 with PlayerScore 0, because
        // its index is stage × 5 + PlayerScore.
        int totalRetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];

        if (totalRetryCount <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.30f;
        }
        else if (totalRetryCount > 1 && totalRetryCount <= 2)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (totalRetryCount > 2 && totalRetryCount <= 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
        }
        else if (totalRetryCount > 3)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
        }


        // For levels 1–4 the bias written here is recomputed by ChangeUserBiasPercentage on the
        // next SetFromBall; the level type is what carries forward.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }
    
    /// <summary>
    /// Recomputes UserBiasPercentage before every rally from the player's level and the stored
    /// win/loss pivot, then applies a floor. Each level has its own base value in GameDb and its
    /// own divisor and step.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        // Players never classified (level 0) become level 2 once past stage 2.
        if(TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
        }

        // At stages 7, 8 and 9 the pivot is capped at 15, 13 and 11, which limits how far a
        // winning streak can lower the bias there.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 15;
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 13;
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 11;
        }

        // Example, level 2 with a pivot of 12: 12 / 4 × 0.030 = 0.09 is taken off
        // Middle_BiasPercentage. Losses lower the pivot, and a negative pivot raises the bias
        // above the base.
        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 5) * 0.025f);
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.030f);
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.030f);
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.027f);
        }

        // Level 4 cannot go below 0.095. Other levels are floored at 0.09, or 0.091 for stages
        // 10–15.
        if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
            {
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
            }
        }
        else
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                {
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
                }
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
                {
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
                }
            }
            else
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                {
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
                }
            }
        }
    }

    /// <summary>
    /// Maps curstep out of totalstep onto startValue–endvalue with Mathf.Lerp, which clamps the
    /// fraction to 0–1. Callers in this class pass 15, 30 or 40 as totalstep.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    /// <summary>
    /// Animates the player score pad like a flip card. The top and bottom halves appear, the bottom
    /// showing the old score and the top the new one. The long background folds to zero height over
    /// 0.12 s, the total text changes, and the long group unfolds over 0.12 s. Scales are then
    /// restored and the halves hidden.
    /// </summary>
    IEnumerator PlayerScorePadFlip()
    {
        PlayerScorePadTopGroup.SetActive(true);
        PlayerScorePadBottomGroup.SetActive(true);
        // The single end-of-frame yields between sibling changes let each new draw order reach a
        // rendered frame before the next step.
        PlayerScorePadLongGroup.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        // The flip runs after PlayerScore has already been raised, so PlayerScore − 1 is the old
        // value; it cannot be used before the increment.
        PlayerScoreDownSideText.text = (PlayerScore - 1) + string.Empty;
        PlayerScoreTopSideText.text = PlayerScore + string.Empty;

        yield return new WaitForEndOfFrame();

        PlayerScorePadTopGroup.transform.SetAsFirstSibling();
        PlayerScorePadBottomGroup.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        LeanTween.scaleY(PlayerScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);

        yield return new WaitForSeconds(0.12f);

        // The real score text changes while the pad is folded, so the new number is never visible
        // before the flip.
        PlayerScoreTotalText.text = PlayerScore + string.Empty;
        PlayerScorePadBottomGroup.transform.SetAsFirstSibling();
        PlayerScorePadTopGroup.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        LeanTween.scaleY(PlayerScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.12f);

        yield return new WaitForEndOfFrame();

        // The scales are set back to 1 explicitly in case the two 0.12 s tweens have not quite
        // reached their end values.
        PlayerScoreLongGroupBgImage.transform.localScale = Vector3.one;
        PlayerScorePadLongGroup.transform.localScale = Vector3.one;

        yield return new WaitForEndOfFrame();

        PlayerScorePadTopGroup.SetActive(false);
        PlayerScorePadBottomGroup.SetActive(false);
    }

    /// <summary>
    /// The enemy version of the flip card. It runs after Lose has raised EnemyScore and colors the
    /// halves white to match the loss theme.
    /// </summary>
    IEnumerator EnemyScorePadFlip()
    {
        EnemyScorePadTopGroup.SetActive(true);
        EnemyScorePadBottomGroup.SetActive(true);
        EnemyScorePadTopGroup.transform.SetAsLastSibling();
        yield return new WaitForEndOfFrame();
        EnemyScorePadDownImage.color = Color.white;
        EnemyScorePadTopImage.color = Color.white;
        EnemyScoreDownSideText.color = Color.white;
        EnemyScoreTopSideText.color = Color.white;

        // EnemyScore − 1 is the value before Lose's increment.
        EnemyScoreDownSideText.text = (EnemyScore - 1) + string.Empty;
        EnemyScoreTopSideText.text = EnemyScore + string.Empty;
        yield return new WaitForEndOfFrame();

        EnemyScorePadBottomGroup.transform.SetAsLastSibling();
        EnemyScorePadTopGroup.transform.SetAsFirstSibling();

        yield return new WaitForEndOfFrame();

        // The long background folds over 0.12 s; EnemyScoreText gets the new score while it is
        // folded.
        LeanTween.scaleY(EnemyScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);

        yield return new WaitForSeconds(0.12f);

        EnemyScoreText.text = EnemyScore + string.Empty;
        EnemyScorePadBottomGroup.transform.SetAsFirstSibling();
        EnemyScorePadTopGroup.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        LeanTween.scaleY(EnemyScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.12f);

        // Once unfolded, the bottom half shows the new score as well, so both halves agree before
        // they are hidden.
        EnemyScoreDownSideText.text = EnemyScore + string.Empty;

        yield return new WaitForEndOfFrame();

        EnemyScoreLongGroupBgImage.transform.localScale = Vector3.one;
        EnemyScorePadLongGroup.transform.localScale = Vector3.one;

        yield return new WaitForEndOfFrame();

        EnemyScorePadTopGroup.SetActive(false);
        EnemyScorePadBottomGroup.SetActive(false);
    }

    /// <summary>
    /// The reverse of EnemyScorePadFlip, run from ReviveAnim before EnemyScore is lowered. It takes
    /// the pad from EnemyScore back to EnemyScore − 1 with the normal "161616FF" colors restored on
    /// the halves.
    /// </summary>
    IEnumerator EnemyScorePadFlipBack()
    {
        EnemyScorePadTopGroup.SetActive(true);
        EnemyScorePadBottomGroup.SetActive(true);
        EnemyScorePadTopGroup.transform.SetAsLastSibling();
        EnemyScorePadDownImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScorePadTopImage.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreDownSideText.color = OGGameUtil.HexToColor("161616FF");
        EnemyScoreTopSideText.color = OGGameUtil.HexToColor("161616FF");
        yield return new WaitForEndOfFrame();

        EnemyScoreDownSideText.text = (EnemyScore - 1) + string.Empty;
        EnemyScoreTopSideText.text = EnemyScore + string.Empty;
        // The visible text is set to the current score first, so the fold starts from the number
        // already shown.
        EnemyScoreText.text = EnemyScore + string.Empty;

        yield return new WaitForEndOfFrame();

        EnemyScorePadBottomGroup.transform.SetAsFirstSibling();
        EnemyScorePadTopGroup.transform.SetAsLastSibling();

        yield return new WaitForEndOfFrame();

        LeanTween.scaleY(EnemyScoreLongGroupBgImage.gameObject, 0f, 0.12f).setEase(LeanTweenType.easeInSine);

        yield return new WaitForSeconds(0.12f);

        // While folded, the text drops to EnemyScore − 1, the value that ReviveAnim stores shortly
        // after.
        EnemyScoreText.text = (EnemyScore - 1) + string.Empty;

        EnemyScorePadBottomGroup.transform.SetAsLastSibling();
        EnemyScorePadTopGroup.transform.SetAsFirstSibling();

        yield return new WaitForEndOfFrame();

        LeanTween.scaleY(EnemyScorePadLongGroup.gameObject, 1f, 0.12f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.12f);

        EnemyScorePadTopGroup.transform.SetAsLastSibling();
        // Both halves end on the lowered number before they are hidden.
        EnemyScoreDownSideText.text = (EnemyScore - 1) + string.Empty;
        EnemyScoreTopSideText.text = (EnemyScore - 1) + string.Empty;

        yield return new WaitForEndOfFrame();

        EnemyScoreLongGroupBgImage.transform.localScale = Vector3.one;
        EnemyScorePadLongGroup.transform.localScale = Vector3.one;

        yield return new WaitForEndOfFrame();

        EnemyScorePadTopGroup.SetActive(false);
        EnemyScorePadBottomGroup.SetActive(false);
    }

    /// <summary>
    /// Tap-to-restart after a lost point. LoseAnim's point branch turns on TouchPanel's raycast,
    /// and isLose must already be true. It stops LoseAnim, clears its texts, restores the table,
    /// lanes and stage colors, and remakes the level sequence with RoundCount 0. It then restarts
    /// the rally, brings the hit buttons back after 0.25 s and turns TouchPanel back off.
    /// </summary>
    public void OnTouchPanelClick()
    {
        if (isLose)
        {
            // LoseAnim may still be waiting to show the miss reason or the restart text; stopping
            // it keeps those steps from firing on the restarted rally.
            StopCoroutine("LoseAnim");

            // The fade tweens on both texts are cancelled before their colors are set to
            // transparent below, so a running fade cannot bring them back.
            LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
            LeanTween.cancel(BTCore.TapToRestartText.gameObject);

            BTCore.BallTrailImageTmp.enabled = false;
            BTCore.SequenceState = Core.SequenceStates.From;
            BTCore.ManAImage.enabled = true;
            BTCore.ManBImage.enabled = true;
            BTCore.ManAWinLoseImage.enabled = false;
            BTCore.ManBWinLoseImage.enabled = false;
            BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            BTCore.TableImage.sprite = BTCore.NormalTableSprite;
            BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
            BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
            BTCore.BallTrailImageTmp.color = Color.black;
            // Lanes go back to the rally start: ManA in A1 aiming at A1, ManB in B1.
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";
            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
            {
                BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
                Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
            }
            else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
            {
                BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
                Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
            }
            EnemyScorePadImage.color = OGGameUtil.HexToColor("161616FF");
            PlayerScorePadImage.color = OGGameUtil.HexToColor("161616FF");
            EnemyScoreText.color = OGGameUtil.HexToColor("161616FF");
            PlayerScoreText.color = OGGameUtil.HexToColor("161616FF");
            DotText.color = OGGameUtil.HexToColor("161616FF");
            WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

            // The point restarts from the first round of a remade sequence, with scores kept.
            RoundCount = 0;
            RivalModeModel.RemakeLevelGroupSequence();
            BTCore.StopRun();
            BTCore.StartRun(false);
            // StartRun(false) is used, the same as after a won point, and the buttons return 0.25
            // s later.
            LeanTween.delayedCall(0.25f, () => {
                ShowHitBtn(1f);
            });
            TouchPanel.raycastTarget = false;
        }
    }

    /// <summary>
    /// Retry after a lost match; it acts only while isLose is true and clears it at once, so
    /// repeated taps are ignored. Reset_Retry zeroes the match. The run stops and the bridge
    /// scrolls to the current rival and then hides. After that come the settings button, the run
    /// start, and 2.35 s later the pads, buttons and first-look hop.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;

            Singleton<GameMgr>.Instance.canBack = false;

            // Scores, stage colors and level odds are reset before the bridge hides, so the table
            // behind it is already in start state.
            Reset_Retry();

            BTCore.StopRun();
            Bridge.MoveToCurRival();

            // The hide waits 0.2 s per unit of Bridge.ScrollCenterDiff: a difference of 3 waits
            // 0.6 s.
            LeanTween.delayedCall(Bridge.ScrollCenterDiff * 0.2f, () => {
                Bridge.BridgeHide();

                LeanTween.delayedCall(0.5f, () => {
                    Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);

                    LeanTween.delayedCall(0.2f, () => {
                        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
                        Singleton<GameMgr>.Instance.canBack = true;
                    });
                    BTCore.StartRun(true);
                    TouchPanel.raycastTarget = false;
                    // LoseAnim's match branch turned these side panels off; they are switched back
                    // on with the run.
                    GoLeftPanel.enabled = true;
                    GoRightPanel.enabled = true;

                    // The same 1.35 + 1 s delay as the other start paths, so the hop follows
                    // StartRun(true) at the same moment.
                    LeanTween.delayedCall(1.35f + 1, () => {
                        LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
                        LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
                        ShowHitBtn(1f);
                        TouchBlockEnable(false);
                        LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() => {
                            BTCore.ManBFirstLookImage.enabled = false;
                            BTCore.ManBImage.enabled = true;
                        });
                    });
                });
            });
        }
    }

    public void OnResumeBtnClick()
    {
        // The Bridge's resume image stops taking raycasts before Settings' setting-button handler
        // runs, so it takes no second tap.
        Bridge.ResumeBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    /// <summary>
    /// Goes home through the settings panel's home handler.
    /// </summary>
    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    /// <summary>
    /// Left input. It does nothing while a swing cooldown is running, otherwise it starts one.
    /// Every lane moves ManA to A1: from A1 it swings at once, and from A2 or A3 it moves to the A1
    /// coordinates over 0.05 s and swings when the move completes.
    /// </summary>
    public void GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            // During the lose state the swing uses the black frames to match the black theme
            // LoseAnim sets; otherwise the normal frames.
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
            {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else
            {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    BTCore.ManACurPos = "A1";
                    BTCore.ManASwing();
                    break;

                case "A2":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                        BTCore.ManASwing();
                    });
                    break;

                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Right input, with the same cooldown gate as GoLeft. From A1 it moves to the centre
    /// coordinates (x 0), labelled A3 if the ball is aimed at A3 and A2 otherwise. From A2 or A3 it
    /// only relabels the lane, to A3 or A2 to follow the target, and swings in place. A2 and A3
    /// share one screen position.
    /// </summary>
    public void GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    // The lane label decides whether the swing matches ManAHitPos, so it follows
                    // the ball's target instead of being fixed.
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                            BTCore.ManASwing();
                        });
                    }
                    break;

                case "A2":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        BTCore.ManASwing();
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        BTCore.ManASwing();
                    }
                    break;

                case "A3":
                    // From A3 the label moves to A2 only when the ball is aimed at A2; every other
                    // case keeps A3.
                    if (BTCore.ManAHitPos == "A2")
                    {
                        BTCore.ManACurPos = "A2";
                        BTCore.ManASwing();
                    }
                    else
                    {
                        BTCore.ManACurPos = "A3";
                        BTCore.ManASwing();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the finished match before the next rival: scores and their texts to 0, pose images
    /// off, swing sprites and full colors restored, ManA and ManB back to their start coordinates,
    /// lanes A1/B1/A1, the player pad scale back to 1 and the revive flag cleared. Callers load the
    /// new level odds afterwards.
    /// </summary>
    public void Reset_WinGame()
    {
        PlayerScore = 0;
        EnemyScore = 0;
        PlayerScoreText.text = PlayerScore + string.Empty;
        EnemyScoreText.text = EnemyScore + string.Empty;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAImage.enabled = true;
        // ManB is moved by a 0.05 s tween and also placed directly at the same point on the next
        // line, so it is in place this frame.
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        WinLoseBallText.enabled = false;

        // Undoes the 1.2× swell WinAnim gave the player pad on a match win.
        PlayerScorePadImage.rectTransform.localScale = Vector3.one;
        PlayerScorePadImage.enabled = true;
        EnemyScorePadImage.enabled = true;
        PlayerScoreText.enabled = true;
        EnemyScoreText.enabled = true;
        DotText.enabled = true;

        // A new match may use a revive again.
        isThisMatchAlreadyRevive = false;
    }

    /// <summary>
    /// Resets the table for the next point of the same match: trail and pose images off, both swing
    /// images on with their first frame, ManA tweened and ManB placed at start, and lanes A1/B1/A1.
    /// Scores and level data are left alone.
    /// </summary>
    public void Reset_WinBall()
    {
        BTCore.BallTrailImageTmp.enabled = false;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        WinLoseBallText.enabled = false;
    }

    /// <summary>
    /// Resets everything for a retry against the same rival after a lost match: normal table and
    /// swing frames, start positions and lanes, rival labels, zero scores and RoundCount, stage
    /// colors and the revive flag. It then loads the level odds for the first point. The pads are
    /// set to "16161600" here, and OnRetryBtnCLick fades them in later.
    /// </summary>
    public void Reset_Retry()
    {
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        // Rival mode labels the opponent "#" + (10 − stage); the tournament uses the rival's
        // BackTextInMenu.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
        }
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("161616FF");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("161616FF");
        PlayerScore = 0;
        EnemyScore = 0;
        PlayerScoreText.text = PlayerScore + string.Empty;
        EnemyScoreText.text = EnemyScore + string.Empty;
        RoundCount = 0;
        // Any mode other than the rival ladder takes the tournament color index here.
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        EnemyScorePadImage.color = OGGameUtil.HexToColor("16161600");
        PlayerScorePadImage.color = OGGameUtil.HexToColor("16161600");
        EnemyScoreText.color = OGGameUtil.HexToColor("16161600");
        PlayerScoreText.color = OGGameUtil.HexToColor("16161600");
        DotText.color = OGGameUtil.HexToColor("16161600");
        WinLoseBallText.color = OGGameUtil.HexToColor("16161600");

        // Retrying gives the match a fresh revive.
        isThisMatchAlreadyRevive = false;

        // PlayerScore is 0 here, so this loads stage * 5 + 1; stage 3 loads 16, tournament stage 3
        // loads 66.
        RivalModeModel.LoadLevelProb((Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode ? 50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 : TechMgr.Datastore.GameDb.OutterStageOrder * 5) + (PlayerScore) + 1);
    }

    /// <summary>
    /// Sets up a new match on scene entry. It blocks input, applies stage colors, hides the table,
    /// ManA and ManB's first-look image, fills in rival labels and sprite, zeroes scores,
    /// initialises the model and loads the first point's level odds. Fades run after 0.7 and 0.8 s,
    /// then either the rule alert or the run start.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            PlayerScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreTopGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreBottomGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            EnemyScoreLongGroupBgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        // ManA, the first-look image and the table start transparent, and the name lines use
        // "16161600"; the delayed alpha tweens below fade them in.
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);

        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).SpriteIndex];

            BTCore.ManBNameTextLine1.text = "#" + (10 - TechMgr.Datastore.GameDb.OutterStageOrder);
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(TechMgr.Datastore.GameDb.OutterStageOrder).EnemyName;
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BTCore.ManBFirstLookImage.sprite = Bridge.BridgeEnemySprites[RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).SpriteIndex];

            BTCore.ManBNameTextLine1.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).BackTextInMenu;
            BTCore.ManBNameTextLine2.text = RivalModeModel.GetRivalData(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder).EnemyName;
        }

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
        {
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
        }
        else
        {
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319f, 428f);
        }

        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        // Hit-back flags are cleared so no earlier rally state allows a return before the run
        // starts.
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;
        PlayerScore = 0;
        EnemyScore = 0;
        PlayerScoreText.text = string.Empty + PlayerScore;
        EnemyScoreText.text = string.Empty + EnemyScore;
        PlayerScorePadImage.enabled = true;
        EnemyScorePadImage.enabled = true;
        PlayerScoreText.enabled = true;
        EnemyScoreText.enabled = true;
        DotText.enabled = true;
        // The model is initialised before LoadLevelProb. Index example: stage 2 in rival mode
        // loads 2 × 5 + 0 + 1 = 11, and tournament stage 1 loads 56.
        RivalModeModel.Init();
        RivalModeModel.LoadLevelProb((Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode ? 50 + TechMgr.Datastore.GameDb.OGTournamentStageOrder * 5 : TechMgr.Datastore.GameDb.OutterStageOrder * 5) + (PlayerScore) + 1);

        isThisMatchAlreadyRevive = false;

        // The table fades in at 0.7 s; ManA, ManB's first-look image and the name lines fade in at
        // 0.8 s.
        LeanTween.delayedCall(0.5f + 0.2f, () => {
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.2f);
        });
        LeanTween.delayedCall(0.5f + 0.3f, () => {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);

            // The rule alert appears 0.8 s after the fades, at stage 0 when isWin3BallToPassShow
            // is false or at stage 5 when isWin5BallToPassShow is false. Its OK button continues
            // through RuleAlertOKBtnClick.
            if ((TechMgr.Datastore.GameDb.OutterStageOrder == 0 && !TechMgr.Datastore.GameDb.isWin3BallToPassShow)
                || (TechMgr.Datastore.GameDb.OutterStageOrder == 5 && !TechMgr.Datastore.GameDb.isWin5BallToPassShow))
            {
                LeanTween.delayedCall(0.8f, () => {
                    ruleGameObjTmp = Instantiate(RuleGroup, m_canvas.transform);
                    ruleGameObjTmp.transform.Find("Alert Group").transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
                    ruleGameObjTmp.transform.SetSiblingIndex(10);
                    ruleGameObjTmp.transform.localPosition = new Vector3(-1500, 0, 0);

                    RivalModeRule alert = ruleGameObjTmp.GetComponent<RivalModeRule>();

                    alert.OKBtnClickDelegate += RuleAlertOKBtnClick;

                    // Stage 0 announces the 3-point rule and stage 5 the 5-point rule, each with
                    // the matching number on the pad.
                    if (TechMgr.Datastore.GameDb.OutterStageOrder == 0)
                    {
                        alert.RuleText.text = "Win 3 balls to win the game.";
                        alert.PlayerScoreText.text = "3";
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
                    {
                        alert.RuleText.text = "For subsequent levels,\nWin 5 balls to win the game.";
                        alert.PlayerScoreText.text = "5";
                    }

                    LeanTween.moveLocalX(ruleGameObjTmp, 0f, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_RuleShow);
                        Singleton<GameMgr>.Instance.canBack = true;
                    });
                    LeanTween.scale(alert.playerScorePad, Vector3.one * 1.2f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
                    LeanTween.scale(alert.OKBtnImage.gameObject, Vector3.one * 1.05f, 0.8f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
                });
            }
            else
            {
                // With no alert, play starts 1 s after the fades. Back navigation returns 0.1 s
                // later, and the first-look hop, pads and hit buttons come 2.35 s after StartRun.
                LeanTween.delayedCall(1f, () => {
                    Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);

                    LeanTween.delayedCall(0.1f, () => {
                        Singleton<GameMgr>.Instance.canBack = true;
                    });
                    BTCore.StartRun(true);

                    LeanTween.delayedCall(1.35f + 1, () => {
                        LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() => {
                            BTCore.ManBFirstLookImage.enabled = false;
                            BTCore.ManBImage.enabled = true;
                        });
                        LeanTween.alpha(PlayerScorePadImage.rectTransform, 1f, 0.2f);
                        LeanTween.alpha(EnemyScorePadImage.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(PlayerScoreText.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(EnemyScoreText.rectTransform, 1f, 0.2f);
                        LeanTween.textAlpha(DotText.rectTransform, 1f, 0.2f);
                        TouchBlockEnable(false);
                        ShowHitBtn(1f);
                    });
                });
            }
        });
    }

    /// <summary>
    /// Used before the tutorial prefab takes over. Both figures are shown fully opaque, score pads
    /// and texts are turned off, and the revive flag is cleared.
    /// </summary>
    public void Reset_EnterTutorial()
    {
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);

        PlayerScorePadImage.enabled = false;
        EnemyScorePadImage.enabled = false;
        PlayerScoreText.enabled = false;
        EnemyScoreText.enabled = false;
        DotText.enabled = false;
        isThisMatchAlreadyRevive = false;
    }

    /// <summary>
    /// Sizes the two side touch panels and the hit buttons for the screen. The layout is 2272 units
    /// high. Each panel is half the screen's width in those units, which simplifies to Screen.width
    /// × 2272 / Screen.height / 2; at 1080 × 1920 that is ≈ 639 wide and 2272 high.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        GoLeftPanel.rectTransform.sizeDelta = new Vector2((1280 * (Screen.width / ((float)Screen.height / 2272)) / 1280) / 2, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2((1280 * (Screen.width / ((float)Screen.height / 2272)) / 1280) / 2, 2272);

        // With UIScaleFactor up to 1 the hit buttons are scaled down. Above 1 their width is
        // stretched to half the screen's width in layout units minus 57, about 582 at 1080 × 1920,
        // with heights kept.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / ((float)Screen.height / 2272) - 57f, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / ((float)Screen.height / 2272) - 57f, HitRightBtnImage.rectTransform.sizeDelta.y);

            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / ((float)Screen.height / 2272) - 57f, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2((Screen.width / 2f) / ((float)Screen.height / 2272) - 57f, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Brings the hit buttons back for play. The sprite is picked by the same stage % 5 index as
    /// the background, images, texts and side panels are enabled, and everything fades to alpha
    /// over 0.5 s. The shadows fade only to 0.2 × alpha.
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder % 5];
            HitLeftBtnImage.sprite = HitBtnSprites[TechMgr.Datastore.GameDb.OutterStageOrder % 5];
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5];
            HitLeftBtnImage.sprite = HitBtnSprites[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5];
        }
        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;
        // The side panels were turned off by LoseAnim's match branch; every path that shows the
        // buttons turns them back on.
        GoLeftPanel.enabled = true;
        GoRightPanel.enabled = true;

        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// Fades the buttons, shadows and texts to 0 over 0.5 s but leaves the components enabled;
    /// ShowHitBtn can fade them straight back.
    /// </summary>
    public void HideHitBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the images and texts at once, so the buttons stop taking input this frame.
    /// Zero-length alpha tweens set their alpha to 0, so a later ShowHitBtn fades in from zero.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Press feedback: the button sinks 30 units over 0.05 s and its shadow hides. The tween id is
    /// kept so LeftBtnUpAnim can cancel a sink still running.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30f, 0.05f).id;

        HitLeftBtnShadowImage.enabled = false;
    }

    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30f, 0.05f).id;

        HitRightBtnShadowImage.enabled = false;
    }

    /// <summary>
    /// Release cancels the sink tween and snaps the button to a fixed rest point (−17.5, −742), so
    /// that point must match the layout position; the shadow returns.
    /// </summary>
    public void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742f, 0f);

    }

    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        // Rest point for the right button, mirrored at x 17.5.
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742f, 0f);
    }

    /// <summary>
    /// Pause(true) sets isGamePause, which the coroutines check at each step, and passes the pause
    /// to the Bridge and the audience. It also hides the hit buttons, their shadows and the score
    /// pads and texts. Pause(false) shows them again. The Bridge object is switched on either way.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;
        Bridge.gameObject.SetActive(true);
        Bridge.Pause(pause);
        Audiance.Pause(pause);
        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);
        EnemyScorePadImage.gameObject.SetActive(!pause);
        PlayerScorePadImage.gameObject.SetActive(!pause);
        EnemyScoreText.gameObject.SetActive(!pause);
        PlayerScoreText.gameObject.SetActive(!pause);
        DotText.gameObject.SetActive(!pause);
    }

    /// <summary>
    /// Debug win: sets PlayerScore to the match target (3 below stage 5, 5 from stage 5) and runs
    /// WinAnim, which then takes its match-won branch.
    /// </summary>
    public void GameHack_Win()
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder < 5)
        {
            PlayerScore = 3;
        }
        else
        {
            PlayerScore = 5;
        }
        StartCoroutine("WinAnim");
    }

    /// <summary>
    /// Debug loss: sets EnemyScore to the match target and runs LoseAnim, which takes its
    /// match-lost branch; EnemyScore is set directly, without Lose.
    /// </summary>
    public void GameHack_Lose()
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder < 5)
        {
            EnemyScore = 3;
        }
        else
        {
            EnemyScore = 5;
        }
        StartCoroutine("LoseAnim");
    }
}
