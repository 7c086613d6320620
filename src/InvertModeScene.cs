/*
 * Runs an endless table-tennis style rally in which the player's left and right hit buttons swap
 * places, with the ball and player sprites driven by BTCore. Enabling the scene subscribes
 * SetFromBall, SetToBall, Lose and the two table-touch handlers to BTCore's delegates, then calls
 * Reset_EnterGame, which fades the table in, plays the button swap and starts the run. Disabling
 * unsubscribes them and restores hidden defaults. In each rally, SetFromBall and the touch
 * handlers choose targets and frame intervals, and SetToBall scores and picks the return. A loss
 * runs LoseAnim through to the result page, and isLose gates both restart paths.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
public class InvertModeScene : BaseScene
{
    /// <summary>
    /// Owns the ball and player sprites. This scene writes its position strings (ManACurPos,
    /// ManAHitPos, ManBCurPos, ManBNextPos) and its frame intervals, and its delegates call back
    /// into SetFromBall, SetToBall, Lose and the two table-touch handlers.
    /// </summary>
    public Core BTCore;
    /// <summary>
    /// Supplies each rally's RoundData and the middleFrameInterval that SetToBall and
    /// Touch_ManB_Table scale directly, separate from the scene's own MiddleFrameInterval.
    /// </summary>
    public RivalModeModel RivalModeModel;
    /// <summary>
    /// Activated and filled at the end of LoseAnim; Reset_Retry closes it and OnViewDisable resets
    /// it.
    /// </summary>
    public ResultPageBase ResultPage;

    /// <summary>
    /// Taken, and removed from the model, at each SetFromBall. Its MovementType and SpeedType
    /// choose the sequence and timing, and both are overwritten for shots from B2 or B3.
    /// </summary>
    public RoundData CurRoundData;
    /// <summary>
    /// Peeked in SetToBall only to set BTCore.IsSwingHard for the coming shot.
    /// </summary>
    public RoundData NextRoundData;

    /// <summary>
    /// Counts rallies in the current cycle: SetToBall adds one and SetFromBall wraps any value
    /// above 15 back to 0, so the RoundCount / 15 lerp fractions stay within 0 to 1. For example,
    /// it reads 16 after the sixteenth return, and the next shot starts again at 0.
    /// </summary>
    public int RoundCount = 1;
    /// <summary>
    /// SetFromBall and SetUserSpeedByBiasPercentage rebuild these three intervals from the bounds
    /// and the bias percentage, so the initializers only hold until the first shot.
    /// </summary>
    public float MiddleFrameInterval = 0.023f;
    public float PlayerSideFrameInterval = 0.023f;
    public float EnemySideFrameInterval = 0.023f;
    public float BiasPercentagePivot = 0.0f;
    /// <summary>
    /// Goes up by one per SetToBall. It feeds the score pads, the best score, the score class and
    /// the stage retry slot in LoseAnim.
    /// </summary>
    public int PlayerScore;

    //UI ELEMENT LIST
    public GameObject ManAGroup;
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
    public Image LeftHandImage;
    public Image RightHandImage;
    [Header("Top Group")]
    public ScorePad ScorePad_one;
    public ScorePad ScorePad_ten;
    public ScorePad ScorePad_hundred;
    /// <summary>
    /// Digits currently showing on the pads. SetToBall compares each new digit with these and flips
    /// a pad only when it differs.
    /// </summary>
    private int digit_one = 0;
    private int digit_ten = 0;
    private int digit_hundred = 0;

    //Binary
    private bool isHitSweetSpot = false;
    /// <summary>
    /// Set true in LoseAnim once the win/lose figures are up. OnTouchPanelClick and OnRetryBtnCLick
    /// act only while it is true and clear it first, so a second tap is ignored.
    /// </summary>
    private bool isLose = false;
    private bool isHitTooLate = false;
    private bool isRateUsDone = false;
    /// <summary>
    /// Set by Pause. While it is true, each check in LoseAnim yields one end-of-frame, which delays
    /// that step by a single frame rather than holding it until resume.
    /// </summary>
    private bool isGamePause = false;
    /// <summary>
    /// Id of the volume tween started by PausePageHide.
    /// </summary>
    private int loseBGMId;

    //Values
    public string[] BgColors = new string[5] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
    /// <summary>
    /// Only index 0 is read, by ShowHitBtn.
    /// </summary>
    public Sprite[] HitBtnSprites = new Sprite[5];
    public Sprite InvertHand01;
    public Sprite InvertHand02;
    

    //Lose Highscore Animation Coroutine variables
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1f);
    /// <summary>
    /// Resting positions the hit buttons snap to on release (LeftBtnUpAnim, RightBtnUpAnim);
    /// SwitchLeftRightBtnAnim sets them to the swapped spots. Until then both are Vector3.one, so a
    /// release before the swap puts a button at (1, 1, 1).
    /// </summary>
    Vector3 LeftBtnPos = Vector3.one;
    Vector3 RightBtnPos = Vector3.one;
    /// <summary>
    /// Difficulty bounds for the three intervals. SetFromBall and SetUserSpeedByBiasPercentage
    /// assign their own values before reading them, so these initializers are replaced on first
    /// use.
    /// </summary>
    float EnemySide_FrameIntervalUpperBound = 0.067f;
    float EnemySide_FrameIntervalLowerBound = 0.028f;
    float Middle_FrameIntervalUpperBound = 0.04f;
    float Middle_FrameIntervalLowerBound = 0.02f;
    float PlayerSide_FrameIntervalUpperBound = 0.067f;
    float PlayerSide_FrameIntervalLowerBound = 0.027f;
    /// <summary>
    /// Ids of the press-down tweens, kept so the matching release can cancel a tween that is still
    /// moving.
    /// </summary>
    int leantweenLeftBtnClickID;
    int leantweenRightBtnClickID;

    //ScoreClassIntervalList
    private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>()
    {
                new ScoreClassInterval {className = "D", lowerbound = 0f, upperbound = 5f, badgeColor = "bad83aFF", talkWord = "Try playing upside down?"},
                new ScoreClassInterval {className = "C", lowerbound = 5f, upperbound = 8f, badgeColor = "ffcb39FF", talkWord = "Try playing upside down?"},
                new ScoreClassInterval {className = "B", lowerbound = 8f, upperbound = 13f, badgeColor = "ffa750FF", talkWord = "You have Picasso's brain!"},
                new ScoreClassInterval {className = "A", lowerbound = 13f, upperbound = 20f, badgeColor = "ff9376FF", talkWord = "You have Picasso's brain!"},
                new ScoreClassInterval {className = "S", lowerbound = 20f, upperbound = 100000f, badgeColor = "ff6c9aFF", talkWord = "Only 7 players beat you!"},
    };

    //SceneEnter Exit Method
    protected override void OnViewEnable()
    {
        // Ramps the background music volume from 1 to 0.15 over 4.5 seconds on entering.
        LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, 1f, 0.15f, 4.5f);

        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene);
        // Core is initialised before the five handlers are attached. OnViewDisable detaches the
        // same five, so each enable/disable pair leaves no extra subscription behind.
        BTCore.Init();
        BTCore.Set_FromBall_Delegate += SetFromBall;
        BTCore.Set_ToBall_Delegate += SetToBall;
        BTCore.Lose_Delegate += Lose;
        BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;
        // Back navigation stays off until Reset_EnterGame's start-up chain turns it on 4.1 seconds
        // later (3 + 1 + 0.1).
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.10f);
        // The sprite swap waits 0.1 s, the same time the setting button is given to hide on the
        // line above.
        LeanTween.delayedCall(0.1f, () =>
        {
            Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
        });
        // Button sizes and scale are fitted to the screen first, because Reset_EnterGame shows the
        // buttons and SwitchLeftRightBtnAnim measures their sizeDelta.
        Reset_ControlPanelToFitResolution();
        Reset_EnterGame();
    }

    protected override void OnViewDisable()
    {
        //Event Linker
        BTCore.Set_FromBall_Delegate -= SetFromBall;
        BTCore.Set_ToBall_Delegate -= SetToBall;
        BTCore.Lose_Delegate -= Lose;
        BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
        BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;

        //Rate Us Delegate
        TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;

        //Reset UI State
        PlayerScore = 0;
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        // RoundCount goes to 0 here, not to the field's initial 1, and Reset_EnterGame on the next
        // enable does not change it.
        RoundCount = 0;
        isGamePause = false;
        // The full-screen panel stops receiving taps, so OnTouchPanelClick cannot fire until
        // raycastTarget is set again.
        TouchPanel.raycastTarget = false;
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;
        // Puts the hit buttons back at their side-by-side start, (-17, -742) and (17, -742),
        // undoing the positions SwitchLeftRightBtnAnim moved them to.
        HitLeftBtnImage.rectTransform.localPosition = new Vector3(-17, -742, 0);
        HitRightBtnImage.rectTransform.localPosition = new Vector3(17, -742, 0);
        // ShowHitBtn tweens only alpha, so these colours are what the buttons, shadows and labels
        // start from on the next entry.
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
        // Hands go back off screen at x ±3000, the same x that SwitchLeftRightBtnAnim slides them
        // in from and out to.
        LeftHandImage.rectTransform.localPosition = new Vector3(-3000, -528, 0);
        RightHandImage.rectTransform.localPosition = new Vector3(3000, -528, 0);

        // The pause page is returned to its pre-show state with both of its touch targets off, so
        // a later PausePageShow starts from the same values.
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB3900");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnShadowImage.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_ResumeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        PauseGroup.SetActive(false);

        ResultPage.ResetOnLeaveScene();

        // Coroutines stop before tweens are cancelled. LeanTween.cancelAll clears every tween and
        // delayed call, including the start-up and retry chains, so none of them fires on this
        // scene after it is left.
        StopAllCoroutines();
        LeanTween.cancelAll();
        Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
        BTCore.ResetOnLeaveScene();
    }

    //Animation event
    public void SetFromBall()
    {
        // The ball now leaves Man B, so B's chosen next position becomes the current one; the
        // target lookups below depend on it.
        BTCore.ManBCurPos = BTCore.ManBNextPos;
        BTCore.SequenceState = Core.SequenceStates.From;
        // Removes and returns the RoundData for this rally from the model.
        CurRoundData = RivalModeModel.Endless_GetRoundDataAndDelete(RoundCount);
        MiddleFrameInterval = RivalModeModel.middleFrameInterval;
        PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
        // The bias is fixed at 0.09 for every shot and written back to GameDb. With that value the
        // interpolations below give about 0.0279 for the enemy side (0.024 + 0.043 × 0.09), 0.0191
        // for the middle (0.017 + 0.023 × 0.09) and 0.0261 for the player side (0.022 + 0.045 ×
        // 0.09).
        TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;

        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        // RoundCount arrives already incremented by SetToBall, and 16 or more restarts the ramp at
        // 0.
        if (RoundCount > 15)
        {
            RoundCount = 0;
        }
        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + ((EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + ((Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + ((PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);

        // Intervals shrink as the cycle advances. At RoundCount 0 the factors are 1, 1.6 and 1.6;
        // at 15 they are 0.4, 0.66 and 0.72, so Middle at 15 is about 0.0191 × 0.4 = 0.0076.
        MiddleFrameInterval *= Mathf.Lerp(1f, 0.4f, RoundCount / 15f);
        PlayerSideFrameInterval *= Mathf.Lerp(1.6f, 0.66f, RoundCount / 15f);
        EnemySideFrameInterval *= Mathf.Lerp(1.6f, 0.72f, RoundCount / 15f);

        // Man A's target comes from the galaxy standing table entry whose From matches B's
        // position, taking ToLeft or ToRight according to the round's IsFromLeft.
        if (CurRoundData.IsFromLeft)
        {
            BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
        }
        else
        {
            BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
        }

        if (BTCore.ManBCurPos == "B2")
        {
            // Random.Range with ints excludes the upper bound, so rand is 1, 2 or 3. That sends
            // the ball to A1 two times in three and to A3 one time in three, overriding the
            // left/right choice above.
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
        // Shots from B2 or B3 are forced to Fast with SpeedType Nothing. They therefore always
        // take the non-slow branch below and end on its plain 0.9 × MiddleFrameInterval path,
        // which sets the interval again.
        if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
        {
            CurRoundData.MovementType = MovementType.Fast;
            CurRoundData.SpeedType = SpeedType.Nothing;
            BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
        }

        // Slow shots use the -Slow Image sequence and tween the interval from 0.4 × to 1 ×
        // MiddleFrameInterval over 6 × MiddleFrameInterval seconds, then to 0.024 over 5 ×
        // MiddleFrameInterval. With Middle at 0.0191, that is 0.0076 to 0.0191 in about 0.11 s,
        // then to 0.024 in about 0.095 s.
        if (CurRoundData.MovementType == MovementType.Slow)
        {
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
            LeanTween.value(this.gameObject, (float obj) =>
            {
                BTCore.SetFromBallFrameInterval(obj);
            }, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete(() =>
            {
                LeanTween.value(this.gameObject, (float obj) =>
                {
                    BTCore.SetFromBallFrameInterval(obj);
                }, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
            });
        }
        else
        {
            // Trail and sequence share one key built from both positions: from B1 to A3 it is
            // From-B1-A3 Image, and ChangeTrailImage and ChangeSequence receive the same key.
            BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
            // ImpulseEaseOut shots start very short: the interval is lerped from 0.4 × to 0.24 ×
            // MiddleFrameInterval by RoundCount / 10, and the player side is cut from 0.74 × to
            // 0.64 ×. Mathf.Lerp clamps, so rounds 10 to 15 all use the end values; at RoundCount
            // 5 the factors are 0.32 and 0.69.
            if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
            {
                BTCore.SetFromBallFrameInterval(Mathf.Lerp(MiddleFrameInterval * 0.4f, MiddleFrameInterval * 0.24f, RoundCount / 10f));
                PlayerSideFrameInterval = Mathf.Lerp(PlayerSideFrameInterval * 0.74f, PlayerSideFrameInterval * 0.64f, RoundCount / 10f);
            }
            else
            {
                // Other shots use 0.9 × MiddleFrameInterval and trim the player side by the same
                // factor for the later Touch_ManA_Table call.
                BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
                PlayerSideFrameInterval *= 0.9f;
            }

        }
    }
    public void SetToBall()
    {
        // Counts the rally before SetFromBall reads RoundCount for the next shot, and peeks at the
        // next RoundData without taking it.
        RoundCount += 1;
        NextRoundData = RivalModeModel.Endless_GetNextRoundData();

        PlayerScore++;

        // Flips only the pads whose digit changed. Going from 19 to 20 flips the ones pad 9 → 0
        // and the tens pad 1 → 2, while 20 to 21 flips only the ones pad. Only the ones and tens
        // pads are driven here, so at 100 both read 0.
        if (PlayerScore % 10 != digit_one)
        {
            ScorePad_one.Flip(digit_one, PlayerScore % 10);
            digit_one = PlayerScore % 10;
        }

        if (PlayerScore % 100 / 10 != digit_ten)
        {
            ScorePad_ten.Flip(digit_ten, PlayerScore % 100 / 10);
            digit_ten = PlayerScore % 100 / 10;
        }

        // Integer Random.Range excludes its upper bound, so sign is 0 or 1, each half the time,
        // choosing ToLeft or ToRight.
        int sign = UnityEngine.Random.Range(0, 2);

        // Stages above 1 look up the galaxy standing table, and stages of 1 or lower use the
        // normal one, keyed by where Man A is sending the ball.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 1)
        {
            if (sign == 0)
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

            if (sign == 0)
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
            }
            else
            {
                BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
            }
        }

        // A return from A2 always goes to B1, overriding the random choice.
        if (BTCore.ManAHitPos == "A2") 
        {
            BTCore.ManBNextPos = "B1";
        }

        // IsSwingHard is false only when the next round is Slow and the target is not B3. For
        // example, a Slow round aimed at B1 swings normally, while the same round aimed at B3
        // swings hard.
        if (NextRoundData.MovementType != MovementType.Slow || BTCore.ManBNextPos == "B3")
        {
            BTCore.IsSwingHard = true;
        }
        else
        {
            BTCore.IsSwingHard = false;
        }

        // Return keys name Man A's hit spot and then B's target, for example To-A3-B1 Image.
        BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
        BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");

        // A hit counts as the sweet spot when BTCore's sprite index is still under
        // hitBackStartFrame + 6; with hitBackStartFrame 10, that means indices up to 15. The sweet
        // spot sets a 0.4 × model-middle interval and plays the force sound; any later hit gets
        // 0.7 ×.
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

    public void Lose()
    {
        // Started by name so that OnTouchPanelClick can stop it with StopCoroutine and the same
        // name.
        StartCoroutine("LoseAnim");
    }

    /// <summary>
    /// Called as the ball lands on Man A's side; it sets the remaining flight interval from
    /// PlayerSideFrameInterval. Shots to A3 from B3 or B2 are stretched by ×1 and ×1.3 before stage
    /// 8, and by ×1.1 and ×1.45 from stage 8 on, so 0.026 from B2 at stage 3 becomes about 0.0338.
    /// An A3 shot from any other B position passes both tests and leaves the interval unchanged.
    /// </summary>
    public void Touch_ManA_Table()
    {
        if (BTCore.ManAHitPos == "A3")
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
            {
                if (BTCore.ManBCurPos == "B3")
                {
                    BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1f);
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

    /// <summary>
    /// When the ball reaches Man B's side, the return's interval becomes 1.1 × the model's middle
    /// interval in either case, replacing the 0.4 × or 0.7 × value that SetToBall chose.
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
    public void Revive_VideoReward()
    {
        StartCoroutine("ReviveAnim");
    }
    /// <summary>
    /// Declining the revive leaves for the rival mode scene with back navigation off.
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
    /// Swings at Man A's current spot without moving him; GoLeft and GoRight move him first.
    /// </summary>
    public void OnBtnClick()
    {
        BTCore.ManASwing();
    }

    IEnumerator LoseAnim()
    {
        if (isGamePause)
        {
            // Each of these pause checks yields one end-of-frame using the cached instruction,
            // then carries on whether or not the game is still paused.
            yield return WaitForEndOfFrameDelay;
        }

        // Attempt counters go up before any waiting, so a loss is counted even if
        // OnTouchPanelClick stops the coroutine later.
        TechMgr.Datastore.GameDb.InvertData.RetryCount++;
        Singleton<GameMgr>.Instance.numOfAttempt_endless++;
        HideHitBtnImmidiatly();
        Singleton<GameMgr>.Instance.canBack = false;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        // The table and Man B switch to the black art at once, and the lose ball interval is set
        // to 0.07.
        BTCore.TableImage.sprite = BTCore.BlackTableSprite;
        BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
        BTCore.SetLoseBallFrameInterval(0.07f);

        // An idle Man A takes the first black frame now; if he is mid-swing, he keeps his current
        // sprite.
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
        }

        BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
        BTCore.BallTrailImageTmp.color = Color.white;
        BgImage.color = OGGameUtil.HexToColor("161616FF");
        ModeText.color = Color.white;
        ScorePad_one.ChangeToBlackMode();
        ScorePad_ten.ChangeToBlackMode();
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
        BTCore.ManASurpriseImage.enabled = true;
        // Man A's surprise image pops to scale (3, 2.4) with a bounce over 0.3 s, then hides when
        // the win/lose figures appear after the 0.7 s wait.
        LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);

        yield return new WaitForSeconds(0.7f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // Touches stay blocked from here until a restart path calls TouchBlockEnable(false).
        TouchBlockEnable(true);

        //"A1", "A2", "A3"
        //"B1", "B2", "B3"

        switch (BTCore.ManACurPos)
        {
            // Win/lose figures are placed by position and scaled by UIScaleFactor. A2 and A3 share
            // x 0, and B2 and B3 share x 49.3; any other position string leaves the figure where
            // it was.
            case "A1":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A2":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
                break;
            case "A3":
                BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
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

        // The normal figures are hidden and the win/lose images shown. SetNativeSize runs after
        // each sprite is assigned, so each image takes its new sprite's size.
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

        // Man B hops 50 units and back in 0.07 s steps, ping-ponging twice.
        LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50, 0.07f).setLoopPingPong(2);
        // Restart taps are accepted from here, about 0.7 s into the sequence and before the result
        // page is shown.
        isLose = true;
        
        // Retry counts are indexed by OutterStageOrder × 5 + PlayerScore; stage order 2 with a
        // score of 3 increments slot 13. Scores above 4 count in the stage's last slot.
        TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + Mathf.Min(PlayerScore, 4)]++;
        Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        // The interstitial condition is checked here, 0.5 s after the retry slot is counted. The
        // result page opens after another 0.5 s, roughly 1.7 s after Lose plus any pause frames.
        Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
        

        yield return new WaitForSeconds(0.5f);

        if (isGamePause)
        {
            yield return WaitForEndOfFrameDelay;
        }

        ResultPage.gameObject.SetActive(true);

        // The first recorded play always sets the best score, class and badge; later plays change
        // them only on a strictly higher score. With a best of 12, a score of 15 stores 15 with
        // class A, since A covers 13 up to 20; a second 15 changes nothing.
        if (TechMgr.Datastore.GameDb.InvertData.HasPlay)
        {
            if (PlayerScore > TechMgr.Datastore.GameDb.InvertData.BestScore)
            {
                TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
                TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
                TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
            }
        }
        else
        {
            TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
            TechMgr.Datastore.GameDb.InvertData.HasPlay = true;
            TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
            TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
        }

        // The scene state switches to the retry variant before the result page is filled.
        Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene_Retry);

        ScoreClassInterval classInfo = GetScoreClass(PlayerScore);
        LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.2f);
        // The page receives the current score, the best score as an int, and the class name, badge
        // colour and talk line for this score, which can differ from the stored best's class.
        ResultPage.ShowResultPage(PlayerScore.ToString(), ((int)TechMgr.Datastore.GameDb.InvertData.BestScore).ToString(), classInfo.className, classInfo.badgeColor, classInfo.talkWord);
        // GameDb, holding the counters and best score updated above, is saved once at the end.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }


    IEnumerator WinAnim()
    {
        yield return null;
    }
    IEnumerator ReviveAnim()
    {
        yield return null;
    }
    IEnumerator ShareSceneCloseAnim()
    {
        yield return null;
    }

    /// <summary>
    /// Switches the blocking panel's GameObject and Image together, so it both shows and catches
    /// raycasts only when block is true.
    /// </summary>
    public void TouchBlockEnable(bool block)
    {
        TouchBlockPanel.gameObject.SetActive(block);
        TouchBlockPanel.enabled = block;
    }

    /// <summary>
    /// Builds the three intervals as lower + (upper − lower) × UserBiasPercentage, then scales them
    /// by UserLevelType and OutterStageOrder. Stages 0–2 ramp over a step of stage × 5 + score out
    /// of 15. Stages 3–4 use that step minus 15, out of 30. Stages 5–6 use it minus 25 for level 1
    /// or minus 45 for levels 2–4, out of 40. Stages 7–9 use fixed factors. Any other level type,
    /// or stage 10 and up, keeps the unscaled base.
    /// </summary>
    public void SetUserSpeedByBiasPercentage()
    {

        EnemySide_FrameIntervalUpperBound = 0.067f;
        EnemySide_FrameIntervalLowerBound = 0.024f;
        Middle_FrameIntervalUpperBound = 0.040f;
        Middle_FrameIntervalLowerBound = 0.017f;
        PlayerSide_FrameIntervalUpperBound = 0.067f;
        PlayerSide_FrameIntervalLowerBound = 0.022f;

        EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + ((EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);
        MiddleFrameInterval = Middle_FrameIntervalLowerBound + ((Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);
        PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + ((PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage);

        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
            {
                // Level 1, stage 1, score 3: the step is 8 and t = 8 / 15 ≈ 0.533. The middle
                // factor is 1 − 0.12 × 0.533 ≈ 0.936 (2.2 / 2.5 = 0.88 at the end), and the side
                // factors are 1.6 − 0.4 × 0.533 ≈ 1.387.
                MiddleFrameInterval *= BiasFormula(1, 2.2f / 2.5f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
            {
                // Stage 3 with score 0 gives step 0, the start of this ramp; stage 4 with score 10
                // gives step 15, halfway.
                MiddleFrameInterval *= BiasFormula(0.88f, 2f / 2.5f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                PlayerSideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                EnemySideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
            {
                // Stage 5 with score 0 gives step 0 here; stage 6 with score 20 gives 25 of 40.
                MiddleFrameInterval *= BiasFormula(0.8f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                PlayerSideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
                EnemySideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25, 40);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
            {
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
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
            {
                MiddleFrameInterval *= BiasFormula(1, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
            {
                MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
            {
                // Subtracting 45 makes the step negative for low scores: stage 5 with score 0
                // gives −20, which Mathf.Lerp clamps to the start value. The ramp only moves once
                // stage × 5 + score passes 45.
                MiddleFrameInterval *= BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                PlayerSideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                EnemySideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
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
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
            {
                MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
            {
                MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
            {
                MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                EnemySideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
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
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
            {
                MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
                EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
            {
                MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
                EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30);
            }
            else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
            {
                MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
                EnemySideFrameInterval *= BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45, 40);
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
        }
    }

    /// <summary>
    /// Assigns the level type and starting bias from the tutorial retry count plus
    /// StageRetryCount[0], the stage-0, score-0 slot of LoseAnim's retry table. A total of 1 or
    /// less gives level 1 at 0.30, 2 gives level 2 at 0.45, 3 gives level 3 at 0.45, and 4 or more
    /// gives level 4 at 0.70; the result is saved at once.
    /// </summary>
    public void SetUserLevel()
    {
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
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.70f;
        }

        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    /// <summary>
    /// Recomputes UserBiasPercentage as a per-level base minus a share of BiasPercentagePivot, then
    /// raises it to a floor.
    /// </summary>
    public void ChangeUserBiasPercentage()
    {
        // A level type still at 0 past stage 2 becomes level 2, so the formulas below have a
        // branch to take.
        if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
        {
            TechMgr.Datastore.GameDb.UserLevelType = 2;
        }

        // The pivot is capped at 15, 13 and 11 on stages 7, 8 and 9, and the lowered value is
        // written back into GameDb.
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15f)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 15f;
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13f)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 13f;
        }
        else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11f)
        {
            TechMgr.Datastore.GameDb.BiasPercentagePivot = 11f;
        }

        // Each step of pivot lowers the bias: level 1 loses 0.025 per 5, levels 2 and 3 lose 0.03
        // per 4, and level 4 loses 0.027 per 4. For example, level 2 with pivot 12 subtracts 0.09
        // from Middle_BiasPercentage. A level type outside 1–4 keeps its previous bias.
        if (TechMgr.Datastore.GameDb.UserLevelType == 1)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 5f) * 0.025f);

        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f);
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.03f);
        }
        else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
        {
            TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - ((TechMgr.Datastore.GameDb.BiasPercentagePivot / 4f) * 0.027f);
        }

        // Floors: level 4 never goes below 0.095. Other levels, including an unassigned one, stop
        // at 0.09, or at 0.091 on stages 10 to 15.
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
    /// Linear step from startValue to endvalue over curstep / totalstep. Mathf.Lerp clamps the
    /// fraction to 0–1, so steps below 0 give startValue and steps past totalstep give endvalue.
    /// </summary>
    public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
    {
        return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
    }

    public IEnumerator PausePageShow()
    {
        //UI
        PauseGroup.SetActive(true);
        // Styles the page one frame after activating the group. Buttons start at scale zero and
        // pop in: the title fades in over 0.35 s, the home group follows after 0.08 s and the
        // resume button after another 0.05 s. The resume button then pulses to 1.05 × without end.
        yield return new WaitForEndOfFrame();
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
        Pause_HomeBtnShadowImage.color = new Color(0f, 0f, 0f, 0.25f);
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
        Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;
        Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
        Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
        Pause_HomeImage.color = Color.white;
        Pause_ResumeBtnImage.color = new Color(1f, 1f, 1f, 1f);
        Pause_PauseText.enabled = true;
        yield return new WaitForEndOfFrame();

        //Anim
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 1f, 0.35f);
        
        yield return new WaitForSeconds(0.08f);
        LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        
        yield return new WaitForSeconds(0.05f);
        LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
            LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
        });
        // Touch targets switch on only after the pop-in, about 0.63 s plus two frames after the
        // call. Pause(false) stops this coroutine, so a resume before then never reaches these
        // lines.
        yield return new WaitForSeconds(0.5f);
        Pause_ResumeBtnImage.raycastTarget = true;
        Pause_HomeTouchPanel.raycastTarget = true;
    }
    /// <summary>
    /// Turns the touch targets off first, so the page ignores taps during its 0.25 s fade.
    /// </summary>
    public IEnumerator PausePageHide()
    {
        // Ends the resume button's pulse; the next PausePageShow starts it again.
        LeanTween.cancel(Pause_ResumeBtnImage.gameObject);
        //UI
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
        Pause_HomeTouchPanel.raycastTarget = false;
        Pause_ResumeBtnImage.raycastTarget = false;

        LeanTween.alpha(Pause_BgImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_HomeImage.rectTransform, 0, 0.25f);
        LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0, 0.25f);
        LeanTween.textAlpha(Pause_PauseText.rectTransform, 0, 0.25f);
        // The background music volume eases from its current level to 0.15 over 2.5 s.
        loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) =>
        {
            Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
        }, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;

        // Waits 0.3 s, just past the 0.25 s fades, before hiding the group and re-enabling the
        // setting button.
        yield return new WaitForSeconds(0.3f);
        Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
        PauseGroup.SetActive(false);
    }

    /// <summary>
    /// Plays the swap in which hand images carry the two hit buttons across each other, then leaves
    /// LeftBtnPos and RightBtnPos at the swapped spots.
    /// </summary>
    IEnumerator SwitchLeftRightBtnAnim()
    {
        LeftHandImage.gameObject.SetActive(true);
        RightHandImage.gameObject.SetActive(true);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;
        // Both targets reset to Vector3.one, so the hands slide to x = 1 ± half a shadow's width.
        // With a 600-wide shadow, the right hand stops at 301 and the left at −299.
        LeftBtnPos = Vector3.one;
        RightBtnPos = Vector3.one;
        LeanTween.moveLocalX(RightHandImage.gameObject, RightBtnPos.x + HitRightBtnShadowImage.rectTransform.sizeDelta.x / 2f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject, LeftBtnPos.x - HitLeftBtnShadowImage.rectTransform.sizeDelta.x / 2f, 0.5f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.6f);

        LeanTween.moveLocalY(LeftHandImage.gameObject, LeftHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject, RightHandImage.rectTransform.localPosition.y - 50, 0.1f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.1f);

        // The hands switch to the second sprite and become children of the buttons, so the button
        // tweens below carry them along.
        RightHandImage.sprite = InvertHand02;
        LeftHandImage.sprite = InvertHand02;
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform);
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform);

        yield return new WaitForEndOfFrame();

        // When UIScaleFactor is 1 or less, the buttons were scaled rather than resized, so their
        // widths are multiplied by the factor. At factor 1, with the right button at (17, −742)
        // and 500 wide, LeftBtnPos becomes (517, −742); the left button at (−17, −742) gives
        // RightBtnPos (−517, −742).
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
        {
            LeftBtnPos = HitRightBtnImage.rectTransform.localPosition + new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x * Singleton<GameMgr>.Instance.UIScaleFactor, 0f, 0f);
            RightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition - new Vector3(HitLeftBtnImage.rectTransform.sizeDelta.x * Singleton<GameMgr>.Instance.UIScaleFactor, 0f, 0f);
        }
        else
        {
            LeftBtnPos = HitRightBtnImage.rectTransform.localPosition + new Vector3(HitRightBtnImage.rectTransform.sizeDelta.x, 0f, 0f);
            RightBtnPos = HitLeftBtnImage.gameObject.transform.localPosition - new Vector3(HitLeftBtnImage.rectTransform.sizeDelta.x, 0f, 0f);
        }

        // The left button slides to its new spot in 0.8 s. The right button moves across in x over
        // the same 0.8 s while its y rises by 500 and ping-pongs back.
        LeanTween.moveLocal(HitLeftBtnImage.gameObject, LeftBtnPos, 0.8f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(HitRightBtnImage.gameObject, RightBtnPos.y + 500, 0.4f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        LeanTween.moveLocalX(HitRightBtnImage.gameObject, RightBtnPos.x, 0.8f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(0.8f);

        // After the move, the hands are returned to the buttons' parent so they stop following.
        // They are then lifted, switched back to the first sprite, sent off to ±3000 and
        // deactivated.
        LeftHandImage.rectTransform.SetParent(HitLeftBtnImage.gameObject.transform.parent);
        RightHandImage.rectTransform.SetParent(HitRightBtnImage.gameObject.transform.parent);

        yield return new WaitForEndOfFrame();

        LeanTween.moveLocalY(LeftHandImage.gameObject, LeftHandImage.rectTransform.localPosition.y + 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(RightHandImage.gameObject, RightHandImage.rectTransform.localPosition.y + 50, 0.1f).setEase(LeanTweenType.easeOutSine);
        RightHandImage.sprite = InvertHand01;
        LeftHandImage.sprite = InvertHand01;

        yield return new WaitForSeconds(0.2f);

        LeanTween.moveLocalX(RightHandImage.gameObject, 3000, 1.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(LeftHandImage.gameObject, -3000, 1.0f).setEase(LeanTweenType.easeOutSine);

        yield return new WaitForSeconds(1.0f);

        LeftHandImage.gameObject.SetActive(false);
        RightHandImage.gameObject.SetActive(false);
        yield return null;
    }

    /*InGameEvent method*/
    public void OnTouchPanelClick()
    {
        // Tap-to-restart after a loss: as a retry does, isLose is cleared and Reset_Retry zeroes
        // the score and pads; the board is then reset in place and a new level sequence is made.
        if (isLose)
        {
            isLose = false;
            Reset_Retry();
            // Stopping LoseAnim matters when the tap comes before the result page is up; otherwise
            // the coroutine would go on to open the page and change the scene state after the
            // restart.
            StopCoroutine("LoseAnim");
            LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
            LeanTween.cancel(BTCore.TapToRestartText.gameObject);
            BTCore.BallTrailImageTmp.enabled = false;
            BTCore.SequenceState = Core.SequenceStates.From;
            BTCore.ManAImage.enabled = true;
            BTCore.ManBImage.enabled = true;
            BTCore.ManBFirstLookImage.enabled = false;
            BTCore.ManAWinLoseImage.enabled = false;
            BTCore.ManBWinLoseImage.enabled = false;
            BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            BTCore.TableImage.sprite = BTCore.NormalTableSprite;
            BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
            BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
            // The men are placed instantly at the start coordinates that Reset_Retry tweens to,
            // and the positions go back to A1, B1 and A1.
            BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
            BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
            BTCore.BallTrailImageTmp.color = Color.black;
            BTCore.ManACurPos = "A1";
            BTCore.ManBCurPos = "B1";
            BTCore.ManAHitPos = "A1";
            BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
            BTCore.TapToRestartText.color = new Color(1f, 1f, 1f, 0f);

            RoundCount = 0;
            // The level group sequence is remade here, after Reset_Retry has already rebuilt the
            // ball list.
            RivalModeModel.RemakeLevelGroupSequence();

            BTCore.StopRun();
            BTCore.StartRun(false);
            // The hit buttons fade back 0.25 s later and touches unblock now; this path skips the
            // first-look hop that OnRetryBtnCLick plays.
            LeanTween.delayedCall(0.25f, () =>
            {
                ShowHitBtn(1f);
            });
            TouchPanel.raycastTarget = false;
            TouchBlockEnable(false);
        }
    }
    /// <summary>
    /// Restarts in steps. The reset and stop happen at once; after 1 s the setting button shows and
    /// the run starts. At 1.2 s the scene is set and back is allowed. At 3.35 s the buttons show,
    /// touches unblock, and Man B's first-look image gives way to the normal one after a short hop.
    /// </summary>
    public void OnRetryBtnCLick()
    {
        if (isLose)
        {
            isLose = false;
            Singleton<GameMgr>.Instance.canBack = false;
            Reset_Retry();
            BTCore.StopRun();
            LeanTween.delayedCall(1f, () =>
            {
                Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
                LeanTween.delayedCall(0.2f, () =>
                {
                    Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.InvertModeScene);
                    Singleton<GameMgr>.Instance.canBack = true;
                });
                BTCore.StartRun(true);
                TouchPanel.raycastTarget = false;
                GoLeftPanel.enabled = true;
                GoRightPanel.enabled = true;

                LeanTween.delayedCall(2.35f, () =>
                {
                    ShowHitBtn(1f);
                    TouchBlockEnable(false);
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                });
            });
        }
    }
    public void OnResumeBtnClick()
    {
        // The resume button stops catching taps right away; the pause itself is ended through the
        // settings button handler.
        Pause_ResumeBtnImage.raycastTarget = false;
        Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
    }
    public void OnGoHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }
    public void OnModeChangeBtnClick()
    {
        // Opens the endless mode list over this scene.
        Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(true);
        Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
    }

    public void Result_OnModeBtnClick()
    {

    }

    /// <summary>
    /// Moves Man A to A1 and swings. The call is ignored while IsInSwingColddown is set, and
    /// setting it here means a second press does nothing until it is cleared. While the sequence is
    /// in Lose state, the black swing frames are chosen.
    /// </summary>
    public void GoLeft()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;

            if (BTCore.SequenceState == Core.SequenceStates.Lose)
            {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else
            {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }
            //"A1", "A2", "A3"
            //"B1", "B2", "B3"
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    BTCore.ManACurPos = "A1";
                    BTCore.ManASwing();
                    break;
                // From A2 or A3, Man A slides to the A1 coordinates in 0.05 s and swings when the
                // slide ends; ManACurPos changes before the slide.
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
            }
        }
    }
    /// <summary>
    /// Moves Man A right, gated by the same swing cooldown. A2 and A3 share one screen spot (0,
    /// −240 scaled): A1 slides there, and moves between A2 and A3 only relabel ManACurPos from
    /// ManAHitPos before swinging.
    /// </summary>
    public void GoRight()
    {
        if (!BTCore.IsInSwingColddown)
        {
            BTCore.IsInSwingColddown = true;
            switch (BTCore.ManACurPos)
            {
                case "A1":
                    // From A1, the label becomes A3 only if the ball is headed to A3; otherwise it
                    // becomes A2.
                    if (BTCore.ManAHitPos == "A3")
                    {
                        BTCore.ManACurPos = "A3";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                        {
                            BTCore.ManASwing();
                        });
                    }
                    else
                    {
                        BTCore.ManACurPos = "A2";
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
    /// Clears the score and pads and puts both men back at the A1 and B1 start, with Man A tweened
    /// in 0.05 s and Man B set directly.
    /// </summary>
    public void Reset_WinGame()
    {
        PlayerScore = 0;
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        BTCore.ManAWinLoseImage.enabled = false;
        BTCore.ManBWinLoseImage.enabled = false;
        BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManAImage.enabled = true;
        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0), 0.05f).setEase(LeanTweenType.easeOutBack);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        BTCore.ManACurPos = "A1";
        BTCore.ManBCurPos = "B1";
        BTCore.ManAHitPos = "A1";
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
    }

    /// <summary>
    /// Resets the men, sprites and positions as Reset_WinGame does, but leaves the score alone and
    /// hides the ball trail.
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
    /// Returns the board, score and ball list to a fresh run after a loss. The art goes back to
    /// normal, the men to their start positions and BTCore to scale 1; the first-look image comes
    /// back on and the background value LoseAnim changed is restored. The result page is closed and
    /// RivalModeModel rebuilds its ball list.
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
        BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
        BTCore.gameObject.transform.localScale = Vector3.one;
        // The first-look image stays on until a restart path swaps it for the normal Man B image.
        BTCore.ManBFirstLookImage.enabled = true;

        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        PlayerScore = 0;
        ResultPage.CloseAndReset();
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        RoundCount = 0;
        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        RivalModeModel.Endless_MakeBallList();

    }
    /// <summary>
    /// Sets up a fresh entry: touches are blocked, the table, Man A and the first-look image fade
    /// in from alpha 0 over 0.4 s, the score is zeroed, and the model is initialised before its
    /// ball list is built. The buttons show now and the swap plays at 2 s. The setting button
    /// appears and the run starts at 4 s, back is allowed at 4.1 s, and at 6.35 s Man B's first
    /// look hops and touches unblock.
    /// </summary>
    public void Reset_EnterGame()
    {
        TouchBlockEnable(true);
        BgImage.color = OGGameUtil.HexToColor("FFCB39");
        BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
        BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
        BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);
        BTCore.ManBNameTextLine1.text = string.Empty;
        BTCore.ManBNameTextLine2.text = string.Empty;
        BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");
        BTCore.ManBFirstLookImage.enabled = true;
        BTCore.ManBImage.enabled = false;
        BTCore.ManAImage.enabled = true;
        BTCore.ManBNameTextLine1.enabled = true;
        BTCore.ManBNameTextLine2.enabled = true;
        BTCore.IsAbleToHitBack = false;
        BTCore.IsHitBack = false;
        ModeText.color = OGGameUtil.HexToColor("161616FF");

        digit_one = 0;
        digit_ten = 0;
        digit_hundred = 0;
        PlayerScore = 0;
        ScorePad_one.Reset(0);
        ScorePad_ten.Reset(0);
        RivalModeModel.Init();
        RivalModeModel.Endless_MakeBallList();
        LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.4f);
        LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
        LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
        LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);

        ShowHitBtn(1f);
        //좌우
        LeanTween.delayedCall(2f, () =>
        {
            StartCoroutine("SwitchLeftRightBtnAnim");
        });
        LeanTween.delayedCall(3f, () =>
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
                    LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
                    {
                        BTCore.ManBFirstLookImage.enabled = false;
                        BTCore.ManBImage.enabled = true;
                    });
                    TouchBlockEnable(false);
                });
            });
        });
    }

    /// <summary>
    /// Fits the controls to a 2272-unit-high reference. Each touch panel is half the screen width
    /// in those units and 2272 high; the /1280 and *1280 cancel out. On a 1080 × 1920 screen that
    /// is 1080 × 2272 / 1920 / 2 = 639.
    /// </summary>
    public void Reset_ControlPanelToFitResolution()
    {
        GoLeftPanel.rectTransform.sizeDelta = new Vector2((Screen.width / (Screen.height / 2272f)) / 1280f / 2f * 1280f, 2272f);
        GoRightPanel.rectTransform.sizeDelta = new Vector2((Screen.width / (Screen.height / 2272f)) / 1280f / 2f * 1280f, 2272f);

        // A UIScaleFactor of 1 or below scales the buttons down. Above 1, the buttons and shadows
        // are widened to that half width minus 57 (582 in the example) and keep their height.
        if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
        {
            HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
            HitRightBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else
        {
            HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitLeftBtnImage.rectTransform.sizeDelta.y);
            HitRightBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitRightBtnImage.rectTransform.sizeDelta.y);
            HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
            HitRightBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitRightBtnShadowImage.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Enables the buttons, labels and both touch panels, then fades the buttons and labels to
    /// alpha and the shadows to a fifth of it over 0.5 s. RivalMode and OGTournamentMode set both
    /// sprites to HitBtnSprites[0]; other modes keep the current sprites.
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
    /// Fades everything to 0 over 0.5 s but leaves the components and touch panels enabled.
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
    /// Disables the buttons and labels and zeroes their alpha with 0-second tweens; the shadows are
    /// zeroed but stay enabled.
    /// </summary>
    public void HideHitBtnImmidiatly()
    {
        HitRightBtnImage.enabled = false;
        HitRightBtnText.enabled = false;
        HitLeftBtnImage.enabled = false;
        HitLeftBtnText.enabled = false;
        LeanTween.alpha(HitRightBtnImage.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitRightBtnShadowImage.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitRightBtnText.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
        LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.0f).setEase(LeanTweenType.easeOutSine);
    }

    /// <summary>
    /// Press feedback: the button drops 30 units in 0.05 s and its shadow hides. The tween id is
    /// kept for LeftBtnUpAnim.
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
    public void LeftBtnUpAnim()
    {
        // Release cancels the drop and snaps the button to LeftBtnPos, whatever position it had
        // before the press.
        LeanTween.cancel(leantweenLeftBtnClickID);
        HitLeftBtnShadowImage.enabled = true;
        HitLeftBtnImage.rectTransform.localPosition = LeftBtnPos;
    }
    public void RightBtnUpAnim()
    {
        LeanTween.cancel(leantweenRightBtnClickID);
        HitRightBtnShadowImage.enabled = true;
        HitRightBtnImage.rectTransform.localPosition = RightBtnPos;
    }
    /// <summary>
    /// Records the pause for LoseAnim, shows or hides the pause page, and deactivates the hit
    /// buttons and shadows while paused. Unpausing stops any PausePageShow that may still be
    /// running, so it cannot enable the page's touch targets after the hide starts.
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
        this.HitLeftBtnImage.gameObject.SetActive(!pause);
        this.HitRightBtnImage.gameObject.SetActive(!pause);
        this.HitLeftBtnShadowImage.gameObject.SetActive(!pause);
        this.HitRightBtnShadowImage.gameObject.SetActive(!pause);
    }
    /// <summary>
    /// Returns the first class whose half-open range, lowerbound ≤ score &lt; upperbound, contains
    /// the score. The ranges run D 0–5, C 5–8, B 8–13, A 13–20 and S 20–100000, so a score of 8 is
    /// B, not C. Scores outside every range, whether negative or 100000 and up, fall back to S.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var x in scoreClassIntervalList)
        {
            if (score >= x.lowerbound && score < x.upperbound)
            {
                return x;
            }
        }
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
