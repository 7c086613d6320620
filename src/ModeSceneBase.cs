/*
 * Runs one rival match as a rally between ManA and ManB over a table. The player's input handlers
 * move and swing ManA, and a Core instance animates both figures and reports events back through
 * five delegates. Core calls SetFromBall when ManB sends the ball and SetToBall when ManA returns
 * it; these pick positions, trail and sprite sequences and frame intervals, and end a point once
 * RoundCount reaches the model's Level_Goal. Lose and WinAnim then play the result, while
 * PlayerScore, RoundCount, isLose and isGamePause are shared between handlers and coroutines.
 * Speed comes from a bias percentage stored in TechMgr.Datastore.GameDb, adjusted each rally by
 * ChangeUserBiasPercentage and turned into intervals by SetUserSpeedByBiasPercentage. OnViewEnable
 * has to run first, since it subscribes the delegates and starts the entry sequence, and
 * OnViewDisable undoes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Derives from BaseScene, whose OnViewEnable and OnViewDisable overrides bracket each visit;
/// fields keep their values between visits except those OnViewDisable resets.
/// </summary>
public class ModeSceneBase : BaseScene
{
    /// <summary>
    /// Counts ManA's returns in the current point. SetToBall increments it, and once Level_Goal()
    /// minus it reaches zero ManB loses the next exchange. WinAnim, OnTouchPanelClick and the
    /// resets set it back to 0.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// Frame intervals for the ball's middle flight, ManA's side and ManB's side.
    /// SetUserSpeedByBiasPercentage overwrites all three at each rally, and SetFromBall then scales
    /// PlayerSideFrameInterval, which Touch_ManA_Table applies when the ball bounces.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    public float BiasPercentagePivot;
    /// <summary>
    /// Points won by ManA in this match, raised in SetFromBall when ManB loses; it is part of the
    /// index OutterStageOrder * 5 + PlayerScore used for retry counts and level probabilities.
    /// </summary>
    public int PlayerScore;
    public int EnemyScore;
    public GameObject ManAGroup;
    public Core BTCore;
    public RivalModeModel RivalModeModel;
    public Image BgImage;
    /// <summary>
    /// Background colors as hex strings, indexed by stage modulo 5; HitBtnSprites uses the same
    /// index, so both arrays have to hold at least five entries.
    /// </summary>
    public string[] BgColors = new string[] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    public Sprite[] HitBtnSprites = new Sprite[5];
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
    /// <summary>
    /// CurRoundData is taken from the model by Level_GetRoundDataAndDelete at each SetFromBall, and
    /// its MovementType and SpeedType select trail and speed. NextRoundData is read in SetToBall to
    /// decide IsSwingHard.
    /// </summary>
    public RoundData CurRoundData;
    public RoundData NextRoundData;



    /// <summary>
    /// Set by SetToBall from the sprite frame at which ManA hit, and read by Touch_ManB_Table when
    /// the returned ball lands.
    /// </summary>
    bool isHitSweetSpot;

    /// <summary>
    /// Yield instructions are cached so the coroutines don't allocate a new one at each wait.
    /// </summary>
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1);

    /// <summary>
    /// isLose is set late in LoseAnim and cleared by OnRetryBtnCLick; OnTouchPanelClick and
    /// OnRetryBtnCLick do nothing while it is false.
    /// </summary>
    bool isLose;
    bool isHitTooLate;
    bool isRateUsDone;
    /// <summary>
    /// Set by Pause. LoseAnim and WinAnim check it after their waits and, when it is set, yield one
    /// extra end-of-frame before continuing; that is a single frame, not a wait until resume.
    /// </summary>
    bool isGamePause;

    /// <summary>
    /// LeanTween ids of the button press tweens, kept so the release handlers cancel exactly that
    /// tween.
    /// </summary>
    int leantweenLeftBtnClickID;
    int leantweenRightBtnClickID;

    /// <summary>
    /// Bounds for interpolating the intervals by UserBiasPercentage. SetUserSpeedByBiasPercentage
    /// assigns its own values to all six before using them, so these initial values are replaced on
    /// its first call.
    /// </summary>
    float EnemySide_FrameIntervalUpperBound = 0.067f;
    float EnemySide_FrameIntervalLowerBound = 0.028f;

    float Middle_FrameIntervalUpperBound = 0.040f;
    float Middle_FrameIntervalLowerBound = 0.020f;

    float PlayerSide_FrameIntervalUpperBound = 0.067f;
    float PlayerSide_FrameIntervalLowerBound = 0.027f;
    /// <summary>
    /// Each delegate added here has a matching removal in OnViewDisable. A handler added but never
    /// removed would be invoked once more for every visit, so the two lists have to stay in step.
    /// </summary>
    protected override void OnViewEnable()
    {
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);

        BTCore.Init();
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;


        // Back navigation stays off during the entry sequence; Reset_EnterGame turns it on about
        // 1.9 s later.
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
        LeanTween.delayedCall(0.1f, () => Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite());

        // Panel and button sizes are fitted before the entry sequence starts fading the buttons
        // in.
        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    protected override void OnViewDisable()
    {
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

        // Scores and round count restart at zero for the next visit.
        PlayerScore = 0;
        EnemyScore = 0;
        RoundCount = 0;

        isGamePause = false;

        // Tap input on TouchPanel is turned off; LoseAnim turns it on again only after a single
        // lost point.
        TouchPanel.raycastTarget = false;

        // Buttons and shadows are reactivated, since Pause may have deactivated them, and given
        // the same ...00 colors as the texts below, the state that ShowHitBtn later fades from.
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

        // Coroutines are stopped first, then every LeanTween tween and delayed call. cancelAll is
        // global in LeanTween, so it also drops the pending delayedCall chains from
        // Reset_EnterGame and OnRetryBtnCLick that would otherwise fire after the scene is left.
        StopAllCoroutines();
        LeanTween.cancelAll();

        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    #region BTControl

    #region Transmit
    /// <summary>
    /// Called by Core through Set_FromBall_Delegate when ManB sends the ball. ManB first takes the
    /// position SetToBall picked. If the point's goal is reached, ManB misses: a lose trail plays,
    /// ManA scores and WinAnim runs. Otherwise the next round is drawn, speeds are recomputed,
    /// ManA's target is looked up in the standing table, and trail, sequence and intervals are set
    /// from the round's movement and speed type.
    /// </summary>
    public void SetFromBall()
    {
        BTCore.ManBCurPos = BTCore.ManBNextPos;

        // Example: with Level_Goal() 3, the third return in SetToBall brings RoundCount to 3 and
        // sets IsManBLoseAtThisRound; when ManB next sends the ball, 3 - 3 is 0 and this branch
        // runs.
        if (RivalModeModel.Level_Goal() - RoundCount == 0) //Man A Lose
        {
            BTCore.SequenceState = Core.SequenceStates.ManBLose;
            // Asset names are built from both positions, for example "Lose-A1-B2 Image", and the
            // lose ball runs at a 0.04 interval.
            BTCore.ChangeTrailImage("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
            BTCore.ChangeSequence("Lose-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

            BTCore.SetLoseBallFrameInterval(0.04f);

            PlayerScore++;
            // The stored pivot grows by one for every point won. ChangeUserBiasPercentage
            // subtracts a share of it from the bias, so later rallies get lower bias and shorter
            // intervals.
            TechMgr.Datastore.GameDb.BiasPercentagePivot++;

            // Started by name, like LoseAnim; WinAnim resets RoundCount and restarts play.
            StartCoroutine("WinAnim");
        }
        else
        {
            BTCore.SequenceState = Core.SequenceStates.From;

            // The model's intervals are copied first, but SetUserSpeedByBiasPercentage below
            // recomputes MiddleFrameInterval and PlayerSideFrameInterval from the bias, so its
            // values are the ones that take effect.
            CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
            MiddleFrameInterval = RivalModeModel.middleFrameInterval;
            PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;


            // The bias percentage is updated before it is turned into intervals, so the pair has
            // to keep this order.
            ChangeUserBiasPercentage();
            SetUserSpeedByBiasPercentage();

            //決定BTControl.ManAHitPos
            if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
            {
                // Stages above 1 use the Galaxy standing table, others the Normal one. The entry
                // whose From equals ManB's position gives ToLeft or ToRight, chosen by the round's
                // IsFromLeft.
                if (CurRoundData.IsFromLeft)
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
                else
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
            }
            else
            {
                if (CurRoundData.IsFromLeft)
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
                else
                    BTCore.ManAHitPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManBCurPos).ToRight;
            }

            if (BTCore.ManBCurPos == "B2")
            {
                // Random.Range with ints excludes the maximum, so rand is 1, 2 or 3. From B2 the
                // ball goes to A1 two times in three and to A3 one time in three, whatever the
                // table lookup gave.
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

            // From B2 or B3 the round is forced to Fast with no speed type. The Slow branch is
            // then skipped, and the general else branch below sets the from-ball interval to
            // MiddleFrameInterval * 0.9 and scales PlayerSideFrameInterval by 0.9.
            if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
            {
                CurRoundData.MovementType = MovementType.Fast;
                CurRoundData.SpeedType = SpeedType.Nothing;
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
            }

            //換圖
            if (CurRoundData.MovementType == MovementType.Slow)
            {
                // Slow rounds use the "-Slow" variants of the From trail and sequence.
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");

                // Two tweens in sequence: the interval rises from 40% of MiddleFrameInterval to
                // the full value over MiddleFrameInterval * 6 seconds, then moves to 0.024 over
                // MiddleFrameInterval * 5 seconds. Example: 0.03 gives 0.012 to 0.03 in 0.18 s,
                // then 0.03 to 0.024 in 0.15 s.
                LeanTween.value(this.gameObject, (obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6).setOnComplete(() =>
                {
                    LeanTween.value(this.gameObject, (obj) => { BTCore.SetFromBallFrameInterval(obj); }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5);
                });
            }
            else
            {
                // Non-slow rounds use the plain "From-<ManBCurPos>-<ManAHitPos> Image" assets.
                BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
                BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

                // Stage sets the factors for the from-ball interval and for ManA's side: up to 3
                // gives 0.4 and 0.7, 4 to 5 gives 0.3 and 0.7, 6 to 7 gives 0.27 and 0.7, above 7
                // gives 0.24 and 0.64. Example: stage 6 with MiddleFrameInterval 0.03 and
                // PlayerSideFrameInterval 0.035 gives 0.0081 and 0.0245.
                if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
                {
                    if (TechMgr.Datastore.GameDb.OutterStageOrder <= 3)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.4f);
                        PlayerSideFrameInterval *= 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 3 && TechMgr.Datastore.GameDb.OutterStageOrder <= 5)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.3f);
                        PlayerSideFrameInterval *= 0.7f;
                    }

                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 5 && TechMgr.Datastore.GameDb.OutterStageOrder <= 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.27f);
                        PlayerSideFrameInterval *= 0.7f;
                    }
                    else if (TechMgr.Datastore.GameDb.OutterStageOrder > 7)
                    {
                        BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.24f);
                        PlayerSideFrameInterval *= 0.64f;
                    }
                }
                else
                {
                    // Every other speed type takes 90% of both intervals.
                    BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                    PlayerSideFrameInterval *= 0.9f;
                }
            }
        }
    }

    /// <summary>
    /// Called by Core through Set_ToBall_Delegate when ManA returns the ball. It counts the return,
    /// reads the next round, picks where ManB will receive, sets IsSwingHard and the "To-" trail,
    /// and sets the to-ball speed by whether the hit fell in the sweet-spot frame window.
    /// </summary>
    public void SetToBall()
    {
        RoundCount++;

        NextRoundData = RivalModeModel.Level_GetNextRoundData();

        // SetFromBall repeats the same comparison when ManB next sends the ball, and ends the
        // point there.
        if (RivalModeModel.Level_Goal() - RoundCount == 0) //Man B Lose At Next Round
        {
            BTCore.IsManBLoseAtThisRound = true;
        }

        //決定Core.ManBNextPos
        int random = UnityEngine.Random.Range(0, 2);
        // random is 0 or 1, because integer Random.Range excludes the maximum. ManB's next spot is
        // therefore ToLeft or ToRight of ManA's hit position with even odds, using the same
        // stage-based table choice as SetFromBall.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (random == 0)
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            else
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
        }
        else
        {
            if (random == 0)
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            else
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
        }
        // A hit from A2 always goes to B1, whatever the random pick gave.
        if (BTCore.ManAHitPos == "A2")
        {
            BTCore.ManBNextPos = "B1";
        }


        // 決定IsSwingHard
        if (NextRoundData.MovementType != MovementType.Slow || BTCore.ManBNextPos == "B3")
        {
            // ManB swings hard unless the next round is Slow and ManB will stand anywhere but B3.
            BTCore.IsSwingHard = true;
        }
        else
        {
            BTCore.IsSwingHard = false;
        }

        //換圖
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        // Trail and sequence share the name "To-<ManAHitPos>-<ManBNextPos> Image", for example
        // "To-A2-B1 Image".
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");


        //決定ToBall　playerSpeed, hitbackGameState
        if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
        {
            // A sprite index below hitBackStartFrame + 6 counts as the sweet spot. With
            // hitBackStartFrame 10, index 15 qualifies and index 16 does not.
            isHitSweetSpot = true;
        }
        else
        {
            isHitSweetSpot = false;
        }


        if (isHitSweetSpot)
        {
            // Based on the model's middleFrameInterval, not the scene's recomputed
            // MiddleFrameInterval. A sweet-spot hit gets 0.4 of it plus the force sound, any other
            // hit 0.7; with 0.03 that is 0.012 against 0.021.
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
        }
        else
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);


    }

    public void Lose()
    {
        // Started by name so that OnTouchPanelClick can stop it with StopCoroutine("LoseAnim"),
        // which only reaches coroutines started by string.
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// Called when the ball bounces on ManA's side; it sets the rest of the flight's interval from
    /// PlayerSideFrameInterval, already scaled in SetFromBall. Balls bound for A3 get a larger
    /// factor from B2 than from B3, and larger still from stage 8. Example: 0.03 from B2 gives
    /// 0.039 below stage 8 and 0.0435 from stage 8. An A3 ball from B1 leaves the interval
    /// unchanged.
    /// </summary>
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
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.30f);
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
    public void Touch_ManB_Table()
    {
        // Called when the returned ball bounces on ManB's side; the interval becomes 1.1 times the
        // model's middleFrameInterval, for example 0.033 for 0.03.
        if (isHitSweetSpot)
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
        else
        {
            BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
        }
    }
    #endregion

    #region Anim
    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }
    /// <summary>
    /// Keeps back navigation off and registers this scene as the current one again.
    /// </summary>
    public void Revive_NoThanksClick()
    {
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
    }


    public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
    {
        isRateUsDone = true;
    }

    /// <summary>
    /// Swings ManA directly, with no cooldown check and no move, unlike GoLeft and GoRight.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }
    /// <summary>
    /// Plays a lost point. The scene switches to black sprites, ManB celebrates and the retry count
    /// is stored. If EnemyScore reaches the match limit, the game-over screen is left to
    /// OnRetryBtnCLick; otherwise TouchPanel takes taps again and the miss reason is shown. GameDb
    /// is saved at the end of both paths.
    /// </summary>
    IEnumerator LoseAnim()
    {
        // When paused, the coroutine waits one end-of-frame and then goes on; the same check
        // follows most later waits here and in WinAnim.
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        HideHitBtnImmidiatly();

        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];

        // Frame interval for the lost ball, used for the remaining animation.
        BTCore.SetLoseBallFrameInterval(0.07f);

        // ManA's sprite is replaced only outside swing cooldown, but the swing sequence is
        // switched to the black frames in every case.
        if (!BTCore.IsInSwingColddown)
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;

        BTCore.BallTrailImageTmp.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");

        // Started by name, alongside this coroutine.
        StartCoroutine("EnemyScorePadFlip");

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);

        BTCore.ManASurpriseImage.enabled = true;
        // The surprise mark pops to scale (3, 2.4) with a bounce over 0.3 s, inside the 0.7 s wait
        // that follows.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3, 2.4f), 0.3f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // Input stays blocked while the result images are placed; on the game-over path it is
        // never unblocked here.
        TouchBlockEnable(true);

        // Result images are placed by figure position in reference units times UIScaleFactor. A2
        // and A3 share x = 0, and B2 and B3 share x = 49.3. A position outside the cases leaves
        // the image where it was.
        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }
        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.30f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.30f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        // The live figures and ManA's A3 image are hidden and replaced by the lose and win sprites
        // at native size.
        BTCore.ManAImage.enabled = false;
        BTCore.ManAA3Image.enabled = false;
        BTCore.ManBImage.enabled = false;

        BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;

        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1f);
        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1f);

        BTCore.ManBWinLoseImage.SetNativeSize();
        BTCore.ManAWinLoseImage.SetNativeSize();

        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;
        BTCore.ManASurpriseImage.enabled = false;

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        // ManB's result image bobs 50 units up and back in 0.07 s steps.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);
        // From here on the retry and tap handlers respond.
        isLose = true;
        // Retry count per point index OutterStageOrder * 5 + PlayerScore. A loss at stage 2 with 3
        // points raises entry 13. SetUserLevel reads entry 0, which counts losses at stage 0
        // before the first point.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;
        // Match lost: 3 enemy points end stages up to 4, and 5 end later stages.
        if ((TechMgr.Datastore.GameDb.OutterStageOrder <= 4 && EnemyScore == 3) || (TechMgr.Datastore.GameDb.OutterStageOrder > 4 && EnemyScore == 5)) //Game Over
        {
            // The analytics post and the per-stage retry count happen before the 1.5 s wait, and
            // the save after it.
            TechMgr.Analytics.PostDataToServerIfOk();
            TechMgr.Datastore.GameDb.OutterStageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder]++;

            yield return new WaitForSeconds(1.5f);
            TechMgr.Datastore.SaveGameDbToDiskIfOk();

            if (isGamePause)
                yield return WaitForEndOfFrameDelay;

            // Stop GoRight Or Left
            GoLeftPanel.enabled = false;
            // Both side panels stay off during the game-over screen; ShowHitBtn and
            // OnRetryBtnCLick enable them again.
            GoRightPanel.enabled = false;

            //Fade out button anim
            Singleton<GameMgr>.Instance.canBack = false;
            Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

            // The first-look image gets the larger size only for tournament stage 5, the same rule
            // as in Reset_EnterGame.
            if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
            else
                BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);

            Singleton<GameMgr>.Instance.ShowBannerWithCondition();

            // ManB's first-look image replaces the live sprite and the trail is hidden;
            // OnRetryBtnCLick swaps them back after its delays.
            BTCore.ManBFirstLookImage.enabled = true;

            BTCore.ManBImage.enabled = false;
            BTCore.BallTrailImageTmp.enabled = false;
            yield return new WaitForSeconds(1.1f);

            if (isGamePause)
                yield return WaitForEndOfFrameDelay;


        }
        else
        {
            // Single point lost: TouchPanel takes taps again and the block is lifted, so a tap
            // during the text sequence below can reach OnTouchPanelClick, which stops this
            // coroutine and turns raycasting off again.
            TouchPanel.raycastTarget = true;

            TouchBlockEnable(false);

            yield return new WaitForSeconds(0.5f);


            if (isGamePause)
                yield return WaitForEndOfFrameDelay;

            // "missed!" fades in first. When Core recorded a reason, it fades out after 0.35 s and
            // the reason text fades in; with MissHitState.None, "missed!" stays for the whole
            // wait.
            BTCore.MissHitInfoText.color = Color.white;
            BTCore.MissHitInfoText.text = "missed!";
            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1, 0.18f);
            yield return new WaitForSeconds(0.35f);

            if (isGamePause)
                yield return WaitForEndOfFrameDelay;

            if (BTCore.MissHitInfo != Core.MissHitState.None)
            {
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0, 0.18f);
                yield return new WaitForSeconds(0.18f);


                if (isGamePause)
                    yield return WaitForEndOfFrameDelay;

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
                LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 1, 0.18f);
            }
            // After 2 s the message fades out and, 0.2 s later, the restart prompt fades in over 1
            // s.
            yield return new WaitForSeconds(2f);

            LeanTween.textAlpha(BTCore.MissHitInfoText.rectTransform, 0, 0.18f);

            yield return new WaitForSeconds(0.2f);
            LeanTween.textAlpha(BTCore.TapToRestartText.rectTransform, 1, 1);
        }

        // Both branches end here, so a single lost point is saved as well as a lost match.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

    }
    /// <summary>
    /// Plays a point won by ManA and prepares the next one. ManB shows surprise, then both result
    /// images appear with ManA bobbing. The level probabilities are loaded for the new score,
    /// RoundCount and the court are reset, and Core restarts with StartRun(false) before the hit
    /// buttons fade in. Input returns after about 2.1 s plus any pause frames.
    /// </summary>
    IEnumerator WinAnim()
    {
        if (isGamePause)
            yield return WaitForEndOfFrameDelay;

        BTCore.ManBSurpriseImage.enabled = true;

        switch (BTCore.ManACurPos)
        {
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        switch (BTCore.ManBCurPos)
        {
            case "B1":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B2":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.30f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "B3":
                BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.30f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
        }

        // Input stays blocked until the end of this coroutine.
        TouchBlockEnable(true);
        yield return new WaitForSeconds(1.1f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;


        BTCore.ManBSurpriseImage.enabled = false;

        BTCore.ManAImage.enabled = false;
        BTCore.ManBImage.enabled = false;

        BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1f);
        BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1f);

        BTCore.ManAWinLoseImage.enabled = true;
        BTCore.ManBWinLoseImage.enabled = true;

        // Normal win and lose sprites, the opposite pair from LoseAnim's black ones.
        BTCore.ManAWinLoseImage.sprite = BTCore.NormalWinSprite;
        BTCore.ManBWinLoseImage.sprite = BTCore.NormalLoseSprite;
        LeanTween.moveLocalY(BTCore.ManAWinLoseImage.gameObject, BTCore.ManAWinLoseImage.gameObject.transform.localPosition.y + 50, 0.07f).setLoopPingPong(2);

        BTCore.ManAWinLoseImage.SetNativeSize();
        BTCore.ManBWinLoseImage.SetNativeSize();

        yield return new WaitForSeconds(0.15f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;


        yield return new WaitForSeconds(0.25f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;


        // PlayerScore was already raised in SetFromBall, so this loads the new point's index; for
        // example, stage 1 after the third point loads 8.
        RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore);
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 0 && PlayerScore == 1)//用第一局提升結果，調整難度是哪一種
            SetUserLevel();

        // RoundCount has to be 0 before Core restarts so the next point counts returns from zero
        // against Level_Goal().
        RoundCount = 0;

        Reset_WinBall();

        yield return new WaitForSeconds(0.35f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;


        // StartRun(false) is used between points; the entry and retry paths call StartRun(true).
        BTCore.StartRun(false);

        yield return new WaitForSeconds(0.25f);

        if (isGamePause)
            yield return WaitForEndOfFrameDelay;


        TouchBlockEnable(false);
        ShowHitBtn(1);
    }

    IEnumerator ReviveAnim()
    {
        yield return null;
    }
    IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }
    #endregion

    /// <summary>
    /// Toggles both the panel's GameObject and its Image component, so the block is fully on or
    /// fully off.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Turns GameDb.UserBiasPercentage into the three frame intervals by linear interpolation
    /// between the bounds, where bias 0 gives the lower bound and 1 the upper. It then scales them
    /// by a factor from UserLevelType and OutterStageOrder. Example with bias 0.3: middle 0.017 +
    /// 0.023 * 0.3 = 0.0239, player side 0.022 + 0.045 * 0.3 = 0.0355, enemy side 0.024 + 0.043 *
    /// 0.3 = 0.0369.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {
        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;

        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;

        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;

        // Stages 0-2, 3-4 and 5-6 move the factor along BiasFormula by the point index stage * 5 +
        // score; stages 7, 8 and 9 use fixed factors. Stage 10 and above, and any UserLevelType
        // outside 1 to 4, apply no factor.
        switch (TechMgr.Datastore.GameDb.UserLevelType)
        {
            case 1:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    // Example for stage 1 with score 2: step 7 of 15 gives t = 0.467, a middle
                    // factor of 1 - 0.12 * 0.467 = 0.944, and a side factor of 1.6 - 0.4 * 0.467 =
                    // 1.413.
                    MiddleFrameInterval *= BiasFormula(1f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); //0
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); //0
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); //0
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    // Steps count from index 15, so stage 3 with no points gives t = 0 and stage 4
                    // with 4 points gives 9 / 30 = 0.3.
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.8f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Type 1 counts from index 25 over 40 steps; stage 6 with 2 points gives 7 /
                    // 40 = 0.175.
                    MiddleFrameInterval *= BiasFormula(0.8f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);//25
                    PlayerSideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);//25
                    EnemySideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);//25
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.69f;
                    PlayerSideFrameInterval *= 0.70f;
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
            case 2:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); // 0
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    // Types 2 to 4 count from index 45 here. Stage 5 with 2 points gives 27 - 45 =
                    // -18, and Mathf.Lerp clamps a negative t to 0, so the start values apply.
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
                {
                    MiddleFrameInterval *= 0.73f;
                    PlayerSideFrameInterval *= 0.70f;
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
            case 3:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); // 0
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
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
            case 4:
                if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
                {
                    MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15); // 0
                    PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                    EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
                {
                    MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                    EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30); // 15
                }
                else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
                {
                    MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
                    // Type 4 ends the enemy-side factor at 0.76, against 0.78 for the other two
                    // intervals.
                    EnemySideFrameInterval *= BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);//45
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
    /// Picks UserLevelType and a starting bias from retries before the first point: tutorial
    /// retries plus losses at index 0. WinAnim calls it on the first point of stage 0, and the
    /// result is saved at once.
    /// </summary>
    public void SetUserLevel()
    {
        // Example: 1 tutorial retry and 2 losses at index 0 give 3, so type 3 with bias 0.45.
        int totalRetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
        // Mapping of the total to level: 0 or 1 gives type 1 at 0.3, 2 gives type 2 at 0.45, 3 gives
        // type 3 at 0.45, and 4 or more gives type 4 at 0.7.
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
    /// Recomputes GameDb.UserBiasPercentage at each rally as the level type's base value minus a
    /// share of BiasPercentagePivot, the stored count of points won, and then applies a floor.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        // A player who reaches stage 3 with no level type (type 0) is put on type 2.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
            TechMgr.Datastore.GameDb.UserLevelType = 2;

        // Caps the pivot at 15, 13 and 11 for stages 7, 8 and 9. The cap is written to GameDb, so
        // it persists.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 15;
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 13;
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11)
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 11;

        // Type 1 drops 0.025 per 5 pivot points, types 2 and 3 drop 0.03 per 4, and type 4 drops
        // 0.027 per 4. Example: type 2 with pivot 8 gives Middle_BiasPercentage - 0.06. Type 0
        // keeps the previous bias but still gets the floor below.
        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 5f * 0.025f;
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.030f;
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.030f;
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f * 0.027f;

        // Floors are 0.095 for type 4, 0.091 for stages 10 to 15, and 0.09 otherwise. At 0.09 the
        // middle interval is 0.017 + 0.023 * 0.09 ≈ 0.0191 before the stage factor.
        if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
                TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
        }
        else
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
            }
            else
            {
                if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
                    TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
            }
        }
    }
    /// <summary>
    /// Blends from startValue to endvalue by curstep / totalstep. Mathf.Lerp clamps the ratio to
    /// 0..1, so steps below 0 give startValue and steps past totalstep give endvalue.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        float result = Mathf.Lerp(startValue, endvalue, curstep / totalstep);
        return result;
    }

    #endregion

    #region Button Event
    /// <summary>
    /// Replays the point after a single lost point. It stops LoseAnim and the text fades, restores
    /// normal sprites, positions and colors, resets RoundCount and the level sequence, restarts
    /// Core, and shows the hit buttons after 0.25 s. Scores are kept; nothing happens unless isLose
    /// is set.
    /// </summary>
    public void OnTouchPanelClick()
    {

        if (isLose)
        {
            #region *Variable Init
            // This works only because Lose started the coroutine by name.
            StopCoroutine("LoseAnim");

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

            // ManA and ManB snap to their start spots at once here, where the other resets tween
            // ManA over 0.05 s.
            BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);//-387.6, -240
            BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);//543.93, 489.1


            BTCore.BallTrailImageTmp.color = Color.black;
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";

            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1, 1, 1, 0);
            #endregion
            RoundCount = 0;
            // RoundCount and the level sequence are reset before Core is stopped and restarted, so
            // the new point counts from zero.
            RivalModeModel.RemakeLevelGroupSequence();
            BTCore.StopRun();
            BTCore.StartRun(false);

            LeanTween.delayedCall(0.25f, () =>
            {
                ShowHitBtn(1);
            });

            // Taps are refused until LoseAnim turns them on again.
            TouchPanel.raycastTarget = false;
        }

    }

    /// <summary>
    /// Starts the stage over after a lost point or match. It clears isLose, resets everything with
    /// Reset_Retry (scores included) and stops Core. Then, on timers: settings button at 0.5 s,
    /// scene registration and back navigation at 0.7 s, StartRun(true) at 0.5 s, and hit buttons
    /// plus the first-look swap to ManB 2.35 s after that.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;

            Singleton<GameMgr>.Instance.canBack = false;

            Reset_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(0.5f, () => {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);

                LeanTween.delayedCall(0.2f, () => {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;

                });

                // Runs at 0.5 s, in the same callback that schedules the 0.2 s call above, so Core
                // starts before back navigation is allowed.
                BTCore.StartRun(true);
                TouchPanel.raycastTarget = false;

                GoLeftPanel.enabled = true;
                GoRightPanel.enabled = true;

                LeanTween.delayedCall(2.35f, () =>
                {
                    ShowHitBtn(1);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }
    /// <summary>
    /// Forwarded to Settings as a press of its settings button.
    /// </summary>
    public void OnResumeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }
    /// <summary>
    /// Forwarded to Settings as a press of its home button.
    /// </summary>
    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }

    /// <summary>
    /// Moves ManA to A1 and swings. The cooldown flag is raised first, so taps during the 0.05 s
    /// move or the swing are ignored while it stays set. From A1 the swing is immediate; from A2 or
    /// A3 ManA tweens to the A1 spot and swings on completion.
    /// </summary>
    public void GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            // During a lose sequence ManA swings with the black frames, to match LoseAnim.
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
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";
                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        BTCore.ManASwing();
                    });
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Moves ManA to the right-hand spot and swings. A2 and A3 share that spot at x = 0, so the
    /// choice between them is a label: from A1 or A2 it is A3 when the ball is headed for A3 and A2
    /// otherwise; from A3 it becomes A2 only when the ball is headed for A2.
    /// </summary>
    public void GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    // Example: ManA at A1 with ManAHitPos A3 tweens to the shared spot as A3; with
                    // any other target it tweens there as A2.
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0 * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
                default:
                    break;
            }
        }
    }
    #endregion

    #region Reset Func
    /// <summary>
    /// 結束時呼叫的
    /// </summary>
    public void Reset_WinGame()
    {
        // Zeroes both scores, shows both figures on the first normal frame at full color, tweens
        // them to their start spots and resets positions to A1, B1 and hit A1.
        PlayerScore = 0;
        EnemyScore = 0;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;


        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        BTCore.ManAImage.color = new Color(1, 1, 1, 1f);
        BTCore.ManBImage.color = new Color(1, 1, 1, 1f);
        BTCore.ManAImage.enabled = true;

        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

        // ManB is both tweened and set directly to the same spot.
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);//543.93, 489.1

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// 準備下一局時呼叫的reset
    /// </summary>
    public void Reset_WinBall()
    {
        // Court reset between points: trail and result images are hidden, both figures come back
        // on the first normal frame, ManA tweens home and ManB snaps home, and positions are
        // reset. Scores and RoundCount are left to the caller, and WinAnim zeroes RoundCount
        // before calling.
        BTCore.BallTrailImageTmp.enabled = false;

        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;


        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];

        BTCore.ManAImage.enabled = true;
        BTCore.ManBImage.enabled = true;

        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);

        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);//543.93, 489.1

        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// 單局lose 按Enter呼叫的reset
    /// </summary>
    public void Reset_Retry()
    {
        // Full reset for a new attempt: normal sprites and table, home positions, miss text, the
        // rival's name for the current mode, scores and round count, background color, and the
        // probabilities for the first point.
        BTCore.SequenceState = Core.SequenceStates.From;
        BTCore.ManAImage.enabled = true;
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;

        BTCore.TableImage.sprite = BTCore.NormalTableSprite;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];


        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);//543.93, 489.1

        BTCore.BallTrailImageTmp.color = Color.black;
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";

        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // Rival mode labels count down: stage 0 shows "#10" and stage 9 "#1". Tournament
            // rivals are looked up at 10 + the tournament stage.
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
        RoundCount = 0;
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            // The color index is stage modulo 5, so stage 7 uses entry 2; the tournament index (10
            // + stage) % 5 equals stage % 5.
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        // Scores are 0 here, so this loads index stage * 5 + 1; stage 2 gives 11.
        RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
    }
    /// <summary>
    /// 洗牌時呼叫的reset
    /// </summary>
    public void Reset_EnterGame()
    {
        // Entry sequence for each visit. Input is blocked, ManA, first look, table and names go
        // invisible, texts and rival data are filled in, and scores are zeroed with the model
        // initialised. Delayed calls then fade the table in at 0.7 s and the figures and names at
        // 0.8 s, show settings and StartRun(true) at 1.8 s, allow back at 1.9 s, and at 4.15 s bob
        // the first look, unblock and show the hit buttons.
        TouchBlockEnable(true);
        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[TechMgr.Datastore.GameDb.OutterStageOrder % 5]), 0.7f);
        }
        else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
        {
            BgImage.color = OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
            Singleton<GameMgr>.Instance.Settings.SetBgColor(OGGameUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]), 0.7f);
        }
        BTCore.ManBImage.color = new Color(1, 1, 1, 1f);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);

        // These alpha 0 values are what the fades at 0.7 s and 0.8 s start from.
        BTCore.ManAImage.color = new Color(1, 1, 1, 0f);
        BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0f);
        BTCore.TableImage.color = new Color(1, 1, 1, 0f);
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");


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

        if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode && TechMgr.Datastore.GameDb.OGTournamentStageOrder == 5)
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(450.36f, 411.579f);
        else
            BTCore.ManBFirstLookImage.rectTransform.sizeDelta = new Vector2(319, 428);

        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;

        // Hit-back flags are cleared before Core starts running.
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;

        PlayerScore = 0;
        EnemyScore = 0;

        // The model is initialised before its probabilities are loaded for index stage * 5 + 1.
        RivalModeModel.Init();
        RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore+1);
      
        LeanTween.delayedCall(0.7f, () =>
        {
            LeanTween.alpha(BTCore.TableImage.rectTransform, 1, 0.2f);
        });
        LeanTween.delayedCall(0.8f, () =>
        {
            LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1, 0.4f);
            LeanTween.alpha(BTCore.ManAImage.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1, 0.4f);
            LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1, 0.4f);

            LeanTween.delayedCall(1, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Singleton<GameMgr>.Instance.canBack = true;
                });

                BTCore.StartRun(true);

                LeanTween.delayedCall(2.35f, () =>
                {
                    // The first-look image bobs 30 units up and back, and the live ManB image is
                    // shown only when that completes.
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30, 0.05f).setLoopPingPong(1).setOnComplete(() =>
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


    public void Reset_EnterTutorial()
    {
        // Sets both figures to white at full alpha.
        BTCore.ManBImage.color = new Color(1, 1, 1, 1);

        BTCore.ManAImage.color = new Color(1, 1, 1, 1);
    }

    public void Reset_ControlPanelToFitResolution()
    {
        // Each side panel spans half the screen in a 2272-unit-tall reference: width =
        // Screen.width * 2272 / Screen.height / 2, since the 1280 factors cancel. Example: 1080 x
        // 1920 gives 1278 / 2 = 639 wide by 2272 tall.
        GoLeftPanel.rectTransform.sizeDelta = new Vector2(1280 * (float)Screen.width / ((float)Screen.height / 2272) / 1280 / 2, 2272);
        GoRightPanel.rectTransform.sizeDelta = new Vector2(1280 * (float)Screen.width / ((float)Screen.height / 2272) / 1280 / 2, 2272);

        // At UIScaleFactor 1 or below, the buttons are scaled uniformly. Above 1 they keep their
        // height and take the half-screen width minus 57 (582 on a 1080 x 1920 screen), with
        // shadows sized to match.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / ((float)Screen.height / 2272) - 57, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / ((float)Screen.height / 2272) - 57, HitRightBtnImage.rectTransform.sizeDelta.y);

            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / ((float)Screen.height / 2272) - 57, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / ((float)Screen.height / 2272) - 57, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }



    }

    /// <summary>
    /// Enables buttons, texts and side panels, picks the stage's sprite with the same index as
    /// BgColors, and fades images and texts to alpha over 0.5 s, with shadows at a fifth of it, 0.2
    /// for alpha 1.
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

        GoLeftPanel.enabled=true;
        GoRightPanel.enabled=true;

        LeanTween.alpha(HitRightBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);

        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);

        LeanTween.textAlpha(HitRightBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
    }

    /// <summary>
    /// Fades buttons, shadows and texts to 0 over 0.5 s but leaves their components enabled.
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
    /// Disables buttons and texts at once and sets every alpha to 0 with zero-length tweens, so a
    /// later ShowHitBtn fades in from 0. Shadows stay enabled at alpha 0.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);

        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);


        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0, 0f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Presses the button 30 units down over 0.05 s and hides its shadow; the tween id is kept for
    /// the release handler.
    /// </summary>
    public void LeftBtnDownAnim()
    {
        leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitLeftBtnShadowImage.enabled = false;
    }
    /// <summary>
    /// Mirror of LeftBtnDownAnim for the right button.
    /// </summary>
    public void RightBtnDownAnim()
    {
        leantweenRightBtnClickID = LeanTween.moveLocalY(HitRightBtnImage.gameObject, HitRightBtnImage.transform.localPosition.y - 30, 0.05f).id;
        HitRightBtnShadowImage.enabled = false;
    }

    /// <summary>
    /// Cancels the press tween and snaps the button to a fixed rest position, (-17.5, -742) for the
    /// left one, not to wherever it was before the press.
    /// </summary>
    public void LeftBtnUpAnim()
    {
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17.5f, -742, 0);
    }
    /// <summary>
    /// Mirror of LeftBtnUpAnim, with rest position (17.5, -742).
    /// </summary>
    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17.5f, -742, 0);
    }
    /// <summary>
    /// Stores the flag that the coroutines read and deactivates the hit buttons and shadows while
    /// paused; OnViewDisable reactivates them on leaving.
    /// </summary>
    public void Pause(bool pause)
    {
        isGamePause = pause;

        HitLeftBtnImage.gameObject.SetActive(!pause);
        HitRightBtnImage.gameObject.SetActive(!pause);
        HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        HitRightBtnShadowImage.gameObject.SetActive(!pause);

    }


    #endregion
}
