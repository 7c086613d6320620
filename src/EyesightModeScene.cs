/*
 * Drives eyesight mode on top of a Core component. Core raises events for the From and To legs,
 * for each table touch and for a loss, and the handlers here choose positions, sequence names and
 * frame intervals for the next leg. RoundCount goes up on each To leg and is compared with
 * RivalModeModel.Level_Goal(). Reaching the goal adds a point and runs WinAnim, which loads level
 * data from the new score and restarts the run. A loss runs LoseAnim, which counts retries, stores
 * the best score and opens the result page; a tap or the retry button then resets. Pause state
 * reaches the coroutines through isGamePause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene controller derived from BaseScene, with OnViewEnable and OnViewDisable as its entry and
/// exit hooks. OnViewEnable subscribes five public handlers to Core's delegates; the remaining
/// public methods are called from outside this class.
/// </summary>
public class EyesightModeScene : BaseScene
{
    /// <summary>
    /// Core instance that plays the rally. This scene reads and writes its position strings
    /// (ManACurPos, ManAHitPos, ManBCurPos, ManBNextPos), its SequenceState and its From, To and
    /// Lose frame intervals.
    /// </summary>
    public Core BTCore;
    /// <summary>
    /// Supplies per-round data, the goal count, its own middle and player-side intervals, and level
    /// data loaded through LoadLevelProb with a value derived from PlayerScore.
    /// </summary>
    public RivalModeModel RivalModeModel;
    public ResultPageBase ResultPage;

    // Auto Run
    public RoundData CurRoundData;
    /// <summary>
    /// SetToBall peeks this to decide IsSwingHard for the coming leg. CurRoundData is instead taken
    /// from the model in SetFromBall by index RoundCount.
    /// </summary>
    public RoundData NextRoundData;
    /// <summary>
    /// Raised once per SetToBall and compared with Level_Goal(). It is set back to 0 after a win,
    /// on retry and on leaving the scene.
    /// </summary>
    public int RoundCount = 1;

    /// <summary>
    /// Defaults only. SetFromBall first copies the model's values here, and then
    /// SetUserSpeedByBiasPercentage replaces all three before any of them is passed to BTCore.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;

    public float BiasPercentagePivot; // evaluate

    // Result
    public int PlayerScore = 1;
    private float eyesight = 1.0f;

    // ManA
    public GameObject ManAGroup;

    // UI
    public Image BgImage;

    public Text ScoreText;
    public Text ModeText;

    [Header("Button")]
    public Image HitLeftBtnImage;
    public Image HitRightBtnImage;
    public Image HitLeftBtnShadowImage;
    public Image HitRightBtnShadowImage;
    public Text HitLeftBtnText;
    public Text HitRightBtnText;

    [Header("Touch Panel")]
    public Image TouchPanel;

    public Image TouchBlockPanel;
    public Image GoLeftPanel;
    public Image GoRightPanel;

    // Pause Group
    [Header("Result Group")]
    [Header("Pause Group")]
    public GameObject PauseGroup;

    public GameObject Pause_HomeBtnGroup;
    public Image Pause_BgImage;
    public Image Pause_HomeTouchPanel;
    public Text Pause_PauseText;
    public Image Pause_ResumeBtnImage;
    public Image Pause_HomeBtnImage;
    public Image Pause_HomeBtnShadowImage;
    public Image Pause_HomeImage;

    /// <summary>
    /// Written by SetToBall from how early ManA hit, and read by Touch_ManB_Table.
    /// </summary>
    private bool isHitSweetSpot;
    /// <summary>
    /// Set partway through LoseAnim and cleared by OnTouchPanelClick or OnRetryBtnCLick. Both
    /// handlers do nothing while it is false, so each loss allows exactly one restart.
    /// </summary>
    private bool isLose = false;
    private bool isHitTooLate;
    private bool isRateUsDone = false;
    private int loseBGMId;
    public string[] BgColors = new[] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    /// <summary>
    /// ShowHitBtn only ever reads index 0.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];

    /// <summary>
    /// Set by Pause. The coroutines test it at fixed points and, when it is set, wait one
    /// end-of-frame and then carry on.
    /// </summary>
    private bool isGamePause;

    /// <summary>
    /// Cached yield instruction, reused by every pause check in the coroutines.
    /// </summary>
    private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1f);

    /// <summary>
    /// SetUserSpeedByBiasPercentage overwrites these six bounds before it uses them, so these
    /// initial values never reach the interval calculation.
    /// </summary>
    private float EnemySide_FrameIntervalUpperBound = 0.067f;
    private float EnemySide_FrameIntervalLowerBound = 0.028f;
    private float Middle_FrameIntervalUpperBound = 0.04f;
    private float Middle_FrameIntervalLowerBound = 0.02f;
    private float PlayerSide_FrameIntervalUpperBound = 0.067f;
    private float PlayerSide_FrameIntervalLowerBound = 0.027f;

    /// <summary>
    /// The order of steps matters. BTCore.Init runs before the five handlers are subscribed, and
    /// the input panels are sized before Reset_EnterGame starts the intro timeline.
    /// </summary>
    protected override void OnViewEnable()
    {
        // Fades the background music from 1 to 0.15 over 4.5 seconds.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        },
        1, 0.15f, 4.5f);

        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene);

        BTCore.Init();
        BTCore.Set_FromBall_Delegate += new Core.Set_FromBall_Event(SetFromBall);
        BTCore.Set_ToBall_Delegate += new Core.Set_ToBall_Event(SetToBall);
        BTCore.Lose_Delegate += new Core.Lose_Event(Lose);
        BTCore.Touch_ManA_Table_Delegate += new Core.Touch_ManA_Table_Event(Touch_ManA_Table);
        BTCore.Touch_ManB_Table_Delegate += new Core.Touch_ManB_Table_Event(Touch_ManB_Table);

        // Back navigation stays off until Reset_EnterGame's nested delayed calls turn it on, 0.8 +
        // 1 + 0.1 = 1.9 s later.
        Singleton<GameMgr>.Instance.canBack = false;

        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        // The pause sprite is swapped in only after the 0.1 s hide has had time to finish.
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });

        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    /// <summary>
    /// Undoes OnViewEnable. It unsubscribes the handlers, returns the hit buttons, score, mode text
    /// and pause page to their starting look, and then stops every coroutine and tween before
    /// Settings and Core reset themselves.
    /// </summary>
    protected override void OnViewDisable()
    {
        // A new delegate for the same method and target compares equal to the one added in
        // OnViewEnable, so each -= removes that subscription.
        BTCore.Set_FromBall_Delegate -= new Core.Set_FromBall_Event(SetFromBall);
        BTCore.Set_ToBall_Delegate -= new Core.Set_ToBall_Event(SetToBall);
        BTCore.Lose_Delegate -= new Core.Lose_Event(Lose);
        BTCore.Touch_ManA_Table_Delegate -= new Core.Touch_ManA_Table_Event(Touch_ManA_Table);
        BTCore.Touch_ManB_Table_Delegate -= new Core.Touch_ManB_Table_Event(Touch_ManB_Table);
        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

        // PlayerScore 1 and RoundCount 0 are the same values Reset_Retry uses for a fresh run.
        PlayerScore = 1;
        RoundCount = 0;
        isGamePause = false;
        TouchPanel.raycastTarget = false;

        // The hit buttons are left active but fully transparent (alpha byte 00), so the next
        // ShowHitBtn only has to fade them in.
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

        ScoreText.text = "1";
        ScoreText.color = OGGameUtil.HexToColor("161616FF");
        ResultPage.ResetOnLeaveScene();

        ModeText.color = OGGameUtil.HexToColor("161616FF");

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        #region Pause Page

        // The pause page goes back to its hidden state: no raycasts, transparent colours and an
        // inactive group.
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB3900");

        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnShadowImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeImage.color = OGGameUtil.HexToColor("FFFFFF00");

        Pause_ResumeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");

        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");

        PauseGroup.SetActive(false);

        #endregion Pause Page

        // Undoes the compounding 0.85 shrink that WinAnim applies to the Core view.
        BTCore.transform.localScale = Vector3.one;

        // StopAllCoroutines ends any running LoseAnim, WinAnim or pause coroutine.
        // LeanTween.cancelAll drops every active tween, including delayed calls still pending from
        // Reset_EnterGame or OnRetryBtnCLick, so none of them fire after leaving.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    #region Core

    /// <summary>
    /// Handler for Core's Set_FromBall event. It either ends the set once the goal is reached, or
    /// it fetches the round data, recomputes speeds, picks where ManA must hit, and starts the From
    /// trail and sequence. The frame interval is chosen from the movement and speed type.
    /// </summary>
    public void SetFromBall()
    {
        #region Movement type setting

        // ManB has reached the spot the last return was aimed at, so that spot becomes its current
        // position for this leg.
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        #region Final round

        // RoundCount is raised in SetToBall. When it equals Level_Goal(), SetToBall has already
        // set IsManBLoseAtThisRound, and this call plays ManB's losing sequence instead of a new
        // leg. Example: with a goal of 3, the third SetToBall sets RoundCount to 3, and the next
        // SetFromBall takes this branch.
        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            // The trail and the sequence share one key built from the last hit spot and the
            // target, for example "Lose-A1-B2 Image".
            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

            BTCore.SetLoseBallFrameInterval(0.04f);

            // Returning here leaves RoundCount and the round data untouched. WinAnim later sets
            // RoundCount to 0 and restarts the run.
            PlayerScore += 1;
            StartCoroutine("WinAnim");
            return;
        }

        #endregion Final round

        BTCore.SequenceState = Core.SequenceStates.From;
        CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);

        // These copies from the model are replaced two calls below by
        // SetUserSpeedByBiasPercentage.
        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

        // ChangeUserBiasPercentage must run first because it stores the bias, 0.091, that the
        // speed calculation reads. Worked through at PlayerScore 1: Middle = (0.017 + 0.023 ×
        // 0.091) × 1.3 ≈ 0.0248, and PlayerSide = (0.022 + 0.045 × 0.091) × 1.2 ≈ 0.0313.
        ChangeUserBiasPercentage();
        SetUserSpeedByBiasPercentage();

        #endregion Movement type setting

        // Stage orders above 1 use the Galaxy standing table, and other orders use the Normal one.
        // Both map ManB's current position to a left or right hit spot for ManA, and
        // CurRoundData.IsFromLeft picks which.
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

        // From B2 the table lookup is overridden. Random.Range(1, 4) yields 1, 2 or 3, so A1 is
        // chosen on 2 or 3 (two chances in three) and A3 on 1.
        if (BTCore.ManBCurPos == "B2")
        {
            var rand = Random.Range(1, 4);

            if (rand >= 2)
                BTCore.ManAHitPos = "A1";
            else
                BTCore.ManAHitPos = "A3";
        }

        // From B2 or B3 the round is forced to Fast with no speed type. That sends it down the
        // else branch below, where SpeedType Nothing gives the 0.9 × Middle setting.
        if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.Nothing;
            BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
        }

        // Slow rounds use the "-Slow" sequence and two chained tweens on the From interval. The
        // first goes from 0.4 × Middle up to Middle over 6 × Middle seconds, and the second goes
        // from Middle to 0.024 over 5 × Middle seconds. With Middle ≈ 0.0248, that is about 0.0099
        // → 0.0248 in 0.15 s, then down to 0.024 in 0.12 s.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

            LeanTween.value(gameObject, (obj) =>
            {
                BTCore.SetFromBallFrameInterval(obj);
            },
            MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f)
            .setOnComplete(() =>
            {
                LeanTween.value(gameObject, (obj) =>
                {
                    BTCore.SetFromBallFrameInterval(obj);
                },
                MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
            });
        }
        else
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

            // ImpulseEaseOut starts the leg at a fraction of Middle that shrinks as the stage
            // order rises: 0.4 up to stage 3, 0.3 for 4–5, 0.27 for 6–7 and 0.24 from 8. It also
            // scales PlayerSideFrameInterval, which Touch_ManA_Table applies later in this leg, by
            // 0.7, or by 0.64 from stage 8. Stage orders of 0 or below fall into the first tier.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
                float fastSpeed = MiddleFrameInterval * 0.7f;

                if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
                {
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
                    PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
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
                // Any other speed type sets both intervals to 0.9 of their computed values.
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
            }
        }
    }

    /// <summary>
    /// Handler for Core's Set_ToBall event. It counts the round, picks ManB's next spot, decides
    /// IsSwingHard from the next round's data, starts the To sequence, and sets its interval from
    /// how early ManA hit.
    /// </summary>
    public void SetToBall()
    {
        // Counting happens before the goal check. That is what lets the following SetFromBall see
        // the same RoundCount and end the set.
        RoundCount++;
        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        #region Final round

        if (RivalModeModel.Level_Goal() - RoundCount == 0)
        {
            BTCore.IsManBLoseAtThisRound = true;
        }

        #endregion Final round

        // Random.Range(0, 2) returns 0 or 1, giving left and right even odds in the standing table
        // keyed by ManAHitPos.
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

        // A hit from A2 always goes to B1, whatever the random pick was.
        if (BTCore.ManAHitPos == "A2")
        {
            BTCore.ManBNextPos = "B1";
        }

        // Prevent Hit Too Late
        if (
            (NextRoundData.MovementType != MovementType.Slow)
            ||
            (BTCore.ManBNextPos == "B3")
            )
        {
            // IsSwingHard is false only when the next round is Slow and ManB is not heading to B3.
            BTCore.IsSwingHard = true;
        }
        else
        {
            BTCore.IsSwingHard = false;
        }

        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        // The hit counts as a sweet spot when Core's current sprite index is fewer than 6 frames
        // past hitBackStartFrame; with a start frame of 10, index 15 qualifies and 16 does not. A
        // sweet spot uses 0.4 × the model's middle interval and plays ManAUseForce, and a late hit
        // uses 0.7 ×. Both read the model's value, not this scene's recomputed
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
    /// Starting the coroutine by name is what lets OnTouchPanelClick stop it with
    /// StopCoroutine("LoseAnim"), because Unity only stops string-started coroutines by name.
    /// </summary>
    public void Lose()
    {
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// When ManA has to reach A3, the From interval comes from PlayerSideFrameInterval times a
    /// factor for ManB's position. Below stage 8 that is ×1 for B3 and ×1.3 for B2, and from stage
    /// 8 it is ×1.1 for B3 and ×1.45 for B2. With B1 and A3 nothing is set, so the interval from
    /// SetFromBall stays. Any other hit spot uses PlayerSideFrameInterval unchanged.
    /// </summary>
    public void Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1f);
                else if (BTCore.ManBCurPos == "B2")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
            }
            else
            {
                if (BTCore.ManBCurPos == "B3")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
                else if (BTCore.ManBCurPos == "B2")
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
            }
        }
        else
        {
            BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
        }
    }

    /// <summary>
    /// Both outcomes set the To interval to 1.1 × the model's middle interval.
    /// </summary>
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

    #endregion Core

    /// <summary>
    /// ReviveAnim yields for one frame and does nothing else.
    /// </summary>
    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }

    /// <summary>
    /// Declining the revive leaves for RivalModeScene with back navigation off.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }

    /// <summary>
    /// Only records that the rate-us alert closed; neither argument is read.
    /// </summary>
    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }

    /// <summary>
    /// Swings ManA at its current position, without the move to A1, A2 or A3 that GoLeft and
    /// GoRight make first.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }

    /// <summary>
    /// Runs after a miss. It switches the table and figures to the black set, counts the attempt,
    /// and swaps in the win/lose figures. After 0.7 + 0.5 + 0.5 s of waits, not counting pause
    /// frames, it opens the result page, updates the best score and class, and saves.
    /// </summary>
    private IEnumerator LoseAnim()
    {
        // A pause check like this waits a single end-of-frame and then continues. It does not hold
        // until Pause(false) is called.
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Both attempt counters go up before any visible change, so they count even if the
        // coroutine is stopped early.
        TechMgr.Datastore.GameDb.EyesightData.RetryCount++;
        Singleton<GameMgr>.Instance.numOfAttempt_endless++;

        Singleton<GameMgr>.Instance.canBack = false;

        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        HideHitBtnImmidiatly();

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;

        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];

        BTCore.SetLoseBallFrameInterval(0.07f);
        // If ManA is mid-swing, its current frame is left alone; only the swing sequence switches
        // to the black frames for the rest of the swing.
        if (!BTCore.IsInSwingColddown)
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        ScoreText.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");

        ModeText.color = Color.white;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        // The surprise mark pops to a 3 × 2.4 scale with a bounce over 0.3 s, and the figures swap
        // 0.7 s later.
        BTCore.ManASurpriseImage.enabled = true;
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // Touch is blocked from here on. The next run's start, through OnTouchPanelClick or
        // OnRetryBtnCLick, lifts the block again.
        TouchBlockEnable(true);

        // Figure positions are reference units times UIScaleFactor. A2 and A3 share one position,
        // as do B2 and B3, and any other position string leaves the image where it was.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        // The normal figure images are hidden and replaced by the black lose sprite for ManA and
        // the black win sprite for ManB, at full opacity and native size.
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;

        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;

        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);

        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();

        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;

        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // ManB's win figure hops 50 units up and back.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f)
            .setLoopPingPong(2);

        // From here, a tap or the retry button can restart. OnTouchPanelClick also stops this
        // coroutine, so any step below that has not yet run is skipped.
        isLose = true;

        // The slot index is OutterStageOrder × 5 + PlayerScore; for example, stage 2 at score 3
        // uses slot 13. Scores above 4 count in the stage's last slot, 4, so no other stage's
        // slot is touched.
        TechMgr.Datastore.GameDb.StageRetryCount[(TechMgr.Datastore.GameDb.OutterStageOrder) * 5 + Mathf.Min(PlayerScore, 4)]++;

        yield return new WaitForSeconds(0.5f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();

        yield return new WaitForSeconds(0.5f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        ResultPage.gameObject.SetActive(true);

        #region Evaluate

        // On the first play the score becomes the best score outright. After that, only a strictly
        // higher score replaces it. The stored class and badge colour follow the best score, not
        // the latest one.
        if (TechMgr.Datastore.GameDb.EyesightData.HasPlay)
        {
            if (PlayerScore > TechMgr.Datastore.GameDb.EyesightData.BestScore)
            {
                TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;

                TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
                TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
            }
        }
        else
        {
            TechMgr.Datastore.GameDb.EyesightData.BestScore = PlayerScore;
            TechMgr.Datastore.GameDb.EyesightData.HasPlay = true;

            TechMgr.Datastore.GameDb.EyesightData.ScoreClass = GetScoreClass(PlayerScore).className;
            TechMgr.Datastore.GameDb.EyesightData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
        }

        // The scene state switches to the retry variant before the result page is filled.
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene_Retry);

        // The result page shows the class of this run's score, which can differ from the stored
        // class of the best score.
        ScoreClassInterval classInfo = GetScoreClass(PlayerScore);

        LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.20f);

        ResultPage.ShowResultPage(PlayerScore + string.Empty, TechMgr.Datastore.GameDb.EyesightData.BestScore + string.Empty,
            classInfo.className, classInfo.badgeColor, classInfo.talkWord);

        // Saving comes last, after all EyesightData fields and the StageRetryCount slot are
        // updated.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

        #endregion Evaluate
    }

    /// <summary>
    /// Runs after ManB's losing sequence on the final round; PlayerScore has already been raised in
    /// SetFromBall. Over about 3.5 s of waits it shows ManA winning, shrinks the play area and
    /// shows the new score. It then loads level data for the next set, resets positions, and
    /// restarts the run with touch enabled again.
    /// </summary>
    private IEnumerator WinAnim()
    {
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        BTCore.ManBSurpriseImage.enabled = true;
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331 * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;

            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        // Touch stays blocked for the whole animation and is lifted at its end.
        TouchBlockEnable(true);
        yield return new WaitForSeconds(1.1f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        BTCore.ManBSurpriseImage.enabled = false;
        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;

        // The normal sprites are used here, unlike the black ones in LoseAnim: ManA gets the win
        // sprite and ManB the lose sprite.
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;

        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.07f)
            .setLoopPingPong(2);

        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();

        yield return new WaitForSeconds(0.15f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        yield return new WaitForSeconds(0.35f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }
        // Each win that brings the score to 2 through 10 shrinks BTCore to 0.85 of its current
        // scale, so the shrink compounds. Two wins give 0.85 × 0.85 ≈ 0.72, and nine give about
        // 0.23. Reset_Retry and OnViewDisable set it back to 1.
        if (PlayerScore < 11)
        {
            LeanTween.scale(BTCore.gameObject, BTCore.gameObject.transform.localScale * 0.85f, 1f).setEase(LeanTweenType.easeInOutElastic);
        }

        yield return new WaitForSeconds(0.8f);

        // The score text is updated only now, well after PlayerScore was raised.
        ScoreText.text = PlayerScore + string.Empty;
        LeanTween.scale(ScoreText.gameObject, Vector3.one * 1.1f, 0.12f).setLoopPingPong(1);

        yield return new WaitForSeconds(0.5f);

        // The level value grows with the score: 3 + 2 × score while 2 × score ≤ 50. Score 4 loads
        // 11 and score 25 loads 53, and from score 26 on the value is fixed at 70.
        if (PlayerScore * 2 <= 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }

        // RoundCount restarts at 0 so the goal comparison in SetToBall and SetFromBall starts over
        // for the new set.
        RoundCount = 0;

        Reset_WinBall();

        yield return new WaitForSeconds(0.35f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // StartRun(false) is used here, whereas scene entry and the retry button use
        // StartRun(true) followed by the 2.35 s first-look timeline.
        BTCore.StartRun(false);

        yield return new WaitForSeconds(0.25f);
        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        TouchBlockEnable(false);
        ShowHitBtn(1);
    }

    private IEnumerator ReviveAnim()
    {
        yield return null;
    }

    private IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }

    /// <summary>
    /// The object's active state and the Image component both follow the flag.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Each interval is lower + (upper − lower) × UserBiasPercentage, so a bias of 0 gives the
    /// lower bound and 1 gives the upper. The result is then scaled by PlayerScore: at 1, Middle
    /// ×1.3 and both sides ×1.2; at 2, ×1.2 and ×1.1; at 3, ×1.1 and ×1.0; from 4 up, ×1.0 and
    /// ×0.98. A score below 1 matches no branch and stays unscaled.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;

        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // Example with the 0.091 bias from ChangeUserBiasPercentage: EnemySide = 0.024 + 0.043 ×
        // 0.091 ≈ 0.0279 before the score factor.
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        if (PlayerScore == 1)
        {
            MiddleFrameInterval *= 1.3f;
            PlayerSideFrameInterval *= 1.2f;
            EnemySideFrameInterval *= 1.2f;
        }
        else if (PlayerScore == 2)
        {
            MiddleFrameInterval *= 1.2f;
            PlayerSideFrameInterval *= 1.1f;
            EnemySideFrameInterval *= 1.1f;
        }
        else if (PlayerScore == 3)
        {
            MiddleFrameInterval *= 1.1f;
            PlayerSideFrameInterval *= 1.0f;
            EnemySideFrameInterval *= 1.0f;
        }
        else if (PlayerScore == 4)
        {
            MiddleFrameInterval *= 1.00f;
            PlayerSideFrameInterval *= 0.98f;
            EnemySideFrameInterval *= 0.98f;
        }
        else if (PlayerScore == 5)
        {
            MiddleFrameInterval *= 1.00f;
            PlayerSideFrameInterval *= 0.98f;
            EnemySideFrameInterval *= 0.98f;
        }
        else if (PlayerScore > 5)
        {
            MiddleFrameInterval *= 1.00f;
            PlayerSideFrameInterval *= 0.98f;
            EnemySideFrameInterval *= 0.98f;
        }
    }

    /// <summary>
    /// Maps tutorial retries plus StageRetryCount[0] to a user level and bias, then saves. A total
    /// up to 1 gives level 1 and 0.3, 2 gives level 2 and 0.45, 3 gives level 3 and 0.45, and 4 or
    /// more gives level 4 and 0.7. A negative total also falls into the first case.
    /// </summary>
    public void SetUserLevel()
    {
        int totalRetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];

        if (totalRetryCount <= 1)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 1;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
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

        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Overwrites the stored bias with 0.091 on every call. SetFromBall calls this just before
    /// SetUserSpeedByBiasPercentage, so that calculation always sees 0.091, whatever bias
    /// SetUserLevel stored.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
    }

    /// <summary>
    /// Mathf.Lerp clamps curstep / totalstep into 0..1, so steps past the total return endvalue.
    /// For example, (0.02, 0.04, 1, 4) gives 0.025.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    /// <summary>
    /// Builds the pause page in steps. It activates the group, waits a frame, sets colours and zero
    /// scales, and fades the title in over 0.35 s. The home group pops in after 0.08 s and the
    /// resume button 0.05 s later. The buttons take raycasts only after the final 0.5 s, so taps
    /// during the intro are ignored.
    /// </summary>
    public IEnumerator PausePageShow()
    {
        PauseGroup.SetActive(true);
        yield return new WaitForEndOfFrame();

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
        Pause_HomeBtnShadowImage.color = new Color(0, 0, 0, 0.25f);
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;

        Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
        Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;

        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;

        Pause_ResumeBtnImage.color = new Color(1, 1, 1, 1);

        Pause_PauseText.enabled = true;

        yield return new WaitForEndOfFrame();

        LeanTween.textAlpha(Pause_PauseText.rectTransform, 1, 0.35f);

        yield return new WaitForSeconds(0.08f);

        LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);

        yield return new WaitForSeconds(0.05f);

        // The resume button grows to UIScaleFactor, not 1. Its pulse, with loop count -1, runs
        // until cancelled and is centred on that scale.
        LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
        {
            LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f)
            .setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
        });
        yield return new WaitForSeconds(0.5f);

        Pause_ResumeBtnImage.raycastTarget = true;
        Pause_HomeTouchPanel.raycastTarget = true;
    }

    public IEnumerator PausePageHide()
    {
        // Ends the resume button's pulse; the next PausePageShow starts it again.
        LeanTween.cancel(Pause_ResumeBtnImage.gameObject);
        // The settings button and the pause buttons stop taking input during the 0.25 s fade. The
        // settings button takes input again after 0.3 s, when the group is deactivated.
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;

        LeanTween.alpha(Pause_BgImage.rectTransform, 0, 0.25f);

        LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeImage.rectTransform, 0, 0.25f);

        LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0, 0.25f);

        LeanTween.textAlpha(Pause_PauseText.rectTransform, 0, 0.25f);

        // Background music eases from its current volume to 0.15 over 2.5 s, and the tween id is
        // kept in loseBGMId.
        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        },
        Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        yield return new WaitForSeconds(0.3f);

        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;

        PauseGroup.SetActive(false);
    }

    /// <summary>
    /// Restarts straight into play after a loss, acting only while isLose is set. Besides
    /// Reset_Retry, it puts every Core image, sprite and position string back to its start state.
    /// It then reshuffles the level group sequence and restarts the run without the first-look
    /// timeline, and the hit buttons fade in after 0.25 s.
    /// </summary>
    public void OnTouchPanelClick()
    {
        if (isLose)
        {
            // A new run starts from the lost game's reset, as a retry does: score 1, normal
            // colours, result page closed.
            isLose = false;
            Reset_Retry();
            // Stopping by name works because Lose started LoseAnim by name. Any part of LoseAnim
            // not yet run, such as opening the result page or updating the best score, is skipped.
            StopCoroutine("LoseAnim");

            LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
            LeanTween.cancel(BTCore.TapToRestartText.gameObject);

            BTCore.BallTrailImageTmp.enabled = false;

            BTCore.SequenceState = Core.SequenceStates.From;

            BTCore.ManAImage.enabled = true;
            BTCore.ManBImage.enabled = true;
            // Reset_Retry enabled the first-look image, but this path has no intro, so the image
            // is turned off again straight away.
            BTCore.ManBFirstLookImage.enabled = false;
            BTCore.ManAWinLoseImage.enabled = false;
            BTCore.ManBWinLoseImage.enabled = false;
            BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

            BTCore.TableImage.sprite = BTCore.NormalTableSprite;
            BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManAImage.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.ManBImage.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

            BTCore.BallTrailImageTmp.color = Color.black;

            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";

            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);

            RoundCount = 0;

            // RemakeLevelGroupSequence is called only on this path; the retry button relies on
            // Reset_Retry alone.
            RivalModeModel.RemakeLevelGroupSequence();

            BTCore.StopRun();
            BTCore.StartRun(false);

            LeanTween.delayedCall(0.25f, () =>
            {
                ShowHitBtn(1);
            });

            TouchPanel.raycastTarget = false;
            TouchBlockEnable(false);
        }
    }

    /// <summary>
    /// Slower restart from the result page. It resets at once. After 1 s it shows the settings
    /// button and starts the run with the intro, and 0.2 s later it sets the scene and allows back
    /// navigation. 2.35 s after the start it shows the hit buttons, lifts the touch block and swaps
    /// the first-look image for ManB's, about 3.35 s after the click.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            // isLose is cleared first, so a second click during the 1 s wait does nothing.
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;

            Reset_Retry();
            BTCore.StopRun();

            LeanTween.delayedCall(1.0f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.EyesightModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);

                TouchPanel.raycastTarget = false;
                GoLeftPanel.enabled = true;
                GoRightPanel.enabled = true;

                LeanTween.delayedCall(2.35f, () =>
                {
                    ShowHitBtn(1);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f)
                                 .setLoopPingPong(1).setOnComplete(() =>
                                 {
                                     BTCore.ManBFirstLookImage.enabled = false;
                                     BTCore.ManBImage.enabled = true;
                                 });
                });
            });
        }
    }

    /// <summary>
    /// Resume is routed to the settings button's handler. The resume button stops taking raycasts
    /// at once.
    /// </summary>
    public void OnResumeBtnClick()
    {
        Pause_ResumeBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }

    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    public void OnModeChangeBtnClick()
    {
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }

    public void Result_OnModeBtnClick()
    {
    }

    /// <summary>
    /// Ignored while Core reports a swing cooldown. Otherwise it sets the cooldown, chooses the
    /// black swing frames if the sequence state is Lose, and moves ManA to A1. If ManA is already
    /// at A1 it swings at once; otherwise it slides to A1's position in 0.05 s and swings when the
    /// slide ends. A position string other than A1–A3 sets the cooldown without swinging.
    /// </summary>
    public void GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            if (BTCore.SequenceState == Core.SequenceStates.Lose)
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            else
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

            switch (BTCore.ManACurPos)
            {
                case "A1":
                    BTCore.ManACurPos = "A1";
                    BTCore.ManASwing();
                    break;

                case "A2":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                    .setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;

                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                    .setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Moves ManA only toward the hit spot Core expects. From A1 it goes to A3 if ManAHitPos is A3,
    /// otherwise to A2, sliding to the shared x = 0 position in both cases. From A2 it steps to A3
    /// only for an A3 hit spot, and from A3 back to A2 only for an A2 hit spot. Unlike GoLeft, it
    /// leaves ManASwingSequenceTmp as it is.
    /// </summary>
    public void GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                        .setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack)
                        .setOnComplete(() =>
                        {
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
    /// Puts the score, sprites and position strings back to the start of a game. It leaves
    /// RoundCount, the table sprite and the level data untouched.
    /// </summary>
    public void Reset_WinGame()
    {
        PlayerScore = 1;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;

        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);

        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        // ManB's tween and the direct assignment on the next line target the same point; the
        // assignment puts ManB there at once.
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Used between sets after a win. It hides the trail and the win/lose figures and returns both
    /// players to A1 and B1, while keeping PlayerScore and the shrunken play area.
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

        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Full reset for a new run after a loss: normal table and sprites, A1 and B1 positions, a
    /// black trail, score text and PlayerScore back to 1, RoundCount 0, and Core scale 1. It also
    /// shows the first-look image, closes the result page and reloads level data.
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

        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

        BTCore.BallTrailImageTmp.color = Color.black;

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        ScoreText.text = "1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");

        BTCore.transform.localScale = Vector3.one;

        BTCore.ManBFirstLookImage.enabled = true;

        ResultPage.CloseAndReset();

        PlayerScore = 1;
        RoundCount = 0;
        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        ScoreText.color = OGGameUtil.HexToColor("161616FF");

        ModeText.color = OGGameUtil.HexToColor("161616FF");

        // PlayerScore was just set to 1, so this always loads 3 + 2 = 5.
        if (PlayerScore * 2 < 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }
    }

    /// <summary>
    /// Intro timeline when the scene opens. It blocks touch, makes the table, ManA and the
    /// first-look image transparent and fades them in over 0.4 s, clears ManB's name lines, and
    /// loads level data 5. After 1.8 s it shows the settings button and starts the run; back
    /// navigation follows 0.1 s later. 2.35 s after the start, the first-look image hops and gives
    /// way to ManB's image, and the hit buttons appear.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);

        BgImage.color = OGGameUtil.HexToColor("FFCB39");

        BTCore.ManBImage.color = new Color(1, 1, 1, 1);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

        BTCore.ManAImage.color = new Color(1, 1, 1, 0);
        BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
        BTCore.TableImage.color = new Color(1, 1, 1, 0);

        BTCore.ManBNameTextLine1.text = string.Empty;
        BTCore.ManBNameTextLine2.text = string.Empty;
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");

        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;

        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;

        // Core starts each entry with both hit-back flags cleared.
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        ModeText.color = OGGameUtil.HexToColor("161616FF");
        PlayerScore = 1;

        RivalModeModel.Init();
        // PlayerScore is 1 here, so this loads 5 into the freshly initialised model.
        if (PlayerScore * 2 < 50)
        {
            RivalModeModel.LoadLevelProb(3 + PlayerScore * 2);
        }
        else
        {
            RivalModeModel.LoadLevelProb(70);
        }

        LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);

        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);

        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);

                LeanTween.delayedCall(2.35f, () =>
                {
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f)
                                 .setLoopPingPong(1).setOnComplete(() =>
                                 {
                                     BTCore.ManBFirstLookImage.enabled = false;
                                     BTCore.ManBImage.enabled = true;
                                 });

                    TouchBlockEnable(false);
                    ShowHitBtn(1);
                });
            });
        });
    }

    #region Root Reset

    /// <summary>
    /// Sizes the two halves of the input area in a reference space 2272 units tall. Each width is
    /// Screen.width × 2272 / Screen.height / 2, since the 1280 factors cancel. On a 1080 × 1920
    /// screen that is 1278 / 2 = 639 units each.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        GoLeftPanel.rectTransform.sizeDelta = new Vector2((1280f * (Screen.width / (Screen.height / 2272f)) / 1280f) / 2.0f, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2((1280f * (Screen.width / (Screen.height / 2272f)) / 1280f) / 2.0f, 2272);

        // For UIScaleFactor up to 1, the hit buttons are scaled uniformly. Above 1, the buttons
        // and their shadows get a width of half the reference width minus 57, which is 582 on the
        // 1080 × 1920 example, and keep their height.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta =
                 new Vector2(((Screen.width / 2f) / (Screen.height / 2272f)) - 57f, HitLeftBtnImage.rectTransform.sizeDelta.y);

            HitRightBtnImage.rectTransform.sizeDelta =
                  new Vector2(((Screen.width / 2f) / (Screen.height / 2272f)) - 57f, HitRightBtnImage.rectTransform.sizeDelta.y);

            HitLeftBtnShadowImage.rectTransform.sizeDelta =
                 new Vector2(((Screen.width / 2f) / (Screen.height / 2272f)) - 57f, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);

            HitRightBtnShadowImage.rectTransform.sizeDelta =
                 new Vector2(((Screen.width / 2f) / (Screen.height / 2272f)) - 57f, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }
    }

    #endregion Root Reset

    /// <summary>
    /// Enables the hit buttons and both move panels, and fades the images and text to alpha over
    /// 0.5 s, with the shadows at 0.2 × alpha. In RivalMode and OGTournamentMode the sprite is
    /// reset to HitBtnSprites[0]; other modes keep whatever sprite is already set.
    /// </summary>
    public void ShowHitBtn(float alpha)
    {
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[0];
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            HitRightBtnImage.sprite = HitBtnSprites[0];
            HitLeftBtnImage.sprite = HitBtnSprites[0];
        }
        HitRightBtnImage.enabled = true;
        HitRightBtnText.enabled = true;
        HitLeftBtnImage.enabled = true;
        HitLeftBtnText.enabled = true;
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
    /// Fades images, shadows and text to 0 over 0.5 s, but leaves them enabled.
    /// </summary>
    public void HideHitBtnManually()
    {
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0.5f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Disables the images and text at once, and zero-duration tweens set their alpha to 0, so a
    /// later ShowHitBtn fades them in from transparent. The shadow images stay enabled but also
    /// reach alpha 0.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Ids of the press-down tweens, kept so the matching up handler can cancel them.
    /// </summary>
    private int leantweenLeftBtnClickID;
    private int leantweenRightBtnClickID;

    /// <summary>
    /// Sinks the button 30 units over 0.05 s and hides its shadow while it is held.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }

    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }

    /// <summary>
    /// Cancels the press tween if it is still running and snaps the button to the fixed point
    /// (-17.5, -742), not to wherever it was before the press.
    /// </summary>
    public void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742f, 0);
    }

    /// <summary>
    /// Mirror of LeftBtnUpAnim, snapping to (17.5, -742).
    /// </summary>
    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742f, 0);
    }

    /// <summary>
    /// Sets isGamePause and then runs the show or hide coroutine by name. On resume, PausePageShow
    /// is stopped first so a half-finished intro cannot keep changing the page while it hides. The
    /// hit buttons and their shadows are deactivated while paused.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;

        if (pause)
        {
            StartCoroutine("PausePageShow");
        }
        else
        {
            StopCoroutine("PausePageShow");
            StartCoroutine("PausePageHide");
        }

        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);
    }

    #region Evaluate

    /// <summary>
    /// Returns the first interval with lowerbound ≤ score &lt; upperbound. Scores 1–2 are D, 3–4 C,
    /// 5–6 B, 7–12 A and 13–99 S. A score outside every interval, below 1 or 100 and up, also gets
    /// S from the fallback lookup. Examples: 6 gives B and 7 gives A.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var item in scoreClassIntervalList)
        {
            if ((score >= item.lowerbound) && (score < item.upperbound))
            {
                return item;
            }
        }

        return scoreClassIntervalList.Find(x => x.className == "S");
    }

    /// <summary>
    /// Half-open intervals that meet end to end from 1 to 100, so every score in that range matches
    /// exactly one class.
    /// </summary>
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>
    {
        new ScoreClassInterval {className="D", lowerbound=1,upperbound=3,badgeColor="bad83aFF", talkWord="You gotta see a doctor!" },
        new ScoreClassInterval {className="C", lowerbound=3,upperbound=5,badgeColor="ffcb39FF", talkWord="You gotta see a doctor!" },
        new ScoreClassInterval {className="B", lowerbound=5,upperbound=7,badgeColor="ffa750FF", talkWord="Perfect Eyesight!" },
        new ScoreClassInterval {className="A", lowerbound=7,upperbound=13,badgeColor="ff9376FF", talkWord="Perfect Eyesight!" },
        new ScoreClassInterval {className="S", lowerbound=13,upperbound=100,badgeColor="ff6c9aFF", talkWord="You are top 1%!" }
    };

    #endregion Evaluate
}
