/*
 * Runs a ball rally between ManA and ManB on UI Images by stepping sprite arrays from coroutines.
 * Init fills three dictionaries of trail components keyed by GameObject name and scales the layout
 * once. StartRun then launches BallTrailAnim, which plays ManB's toss and first shot and loops
 * through trail sequences chosen with ChangeTrailImage and ChangeSequence. ManASwing starts a
 * coroutine that sets IsHitBack only while IsAbleToHitBack is open. BallTrailAnim polls IsHitBack
 * each frame to move between the From, To and Lose states, firing the public delegates at each
 * change. Every long-running coroutine except TouchTableEffectAnim waits while IsGamePause is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Core : MonoBehaviour {
    /// <summary>
    /// Reset to None at the start of each rally by BallTrailAnim and on a successful swing.
    /// ManASwingAnim sets it on a failed swing.
    /// </summary>
    public MissHitState MissHitInfo = MissHitState.None;

    //Object
    public GameObject ManBGroup;
    public Image TableImage;
    public Image ManAImage, ManAA3Image;
    public Image ManBImage, ManBB3Image;
	public Image ManBFirstLookImage;
    public Image ReadyImage, FightImage;
	public Image ManAWinLoseImage;
	public Image ManBWinLoseImage;
	public Image ManASurpriseImage;
	public Image ManBSurpriseImage;
	public Image HitOnTableNotificationImage;
    public Image TableEffectImage;
    public Text ManBNameTextLine1;
    public Text ManBNameTextLine2;
    public Text ReadyText;
    public Text FightText;
    public Text MissHitInfoText;
    public Text TapToRestartText;
    
    //Tmp
    [Header("Tmp")]
    public Sprite[] ManASwingSequenceTmp, ManAA3SwingSequenceTmp;
    /// <summary>
    /// These active sequences start each rally as the Normal arrays. They are swapped to the Black
    /// arrays when the rally turns to Lose, so swings that start afterwards draw the Black frames.
    /// </summary>
    public Sprite[] ManBSwingSequenceTmp, ManBB3SwingSequenceTmp;
    public Sprite[] BallTrailSequenceTmp;
    /// <summary>
    /// The Image currently drawing the ball. ChangeTrailImage blanks and disables it before
    /// pointing it at another trail's Image, so only one trail is visible at a time.
    /// </summary>
    public Image BallTrailImageTmp;

    //Normal Mode
    [Header("Normal Mode")]
    public Sprite NothingSprite;
    public Sprite NormalWinSprite, NormalLoseSprite;
    public Sprite NormalTableSprite;
    public Sprite[] TossBallTrialSequence;
    public Sprite[] ManBTossBallSequence;
    public Sprite[] NormalSwingSequence, NormalA3SwingSequence, NormalB3SwingSequence;
	public Image TossBallTrailImage;
    
    //Black Mode
    [Header("Black Mode")]  
    public Sprite[] BlackSwingSequence, BlackA3SwingSequence, BlackB3SwingSequence;
    public Sprite BlackTableSprite;
    public Sprite BlackManWinSprite, BlackManLoseSprite;

    //Table Effect
    [Header("Table Effect")]  
    public Sprite[] TableEffectSpriteSequence;

    //Bool
    public bool IsBallFromLeft;
    public bool IsFromSequence;
    /// <summary>
    /// IsAbleToHitBack is the open hit window, set and cleared by BallTrailAnim. IsHitBack is the
    /// hit itself: ManASwingAnim raises it and BallTrailAnim consumes it, resetting it to false
    /// when it switches to To.
    /// </summary>
    public bool IsAbleToHitBack = false, IsHitBack = false;
    /// <summary>
    /// True for the whole run of ManASwingAnim in both branches, from before the hit check until
    /// the last swing frame.
    /// </summary>
    public bool IsInSwingColddown = false;
    public bool IsSwingHard = false;
    /// <summary>
    /// Cleared at the start of every rally. While true, ManBSwing and ManBSwingHard play only the
    /// first six frames at 0.045 s each.
    /// </summary>
    public bool IsManBLoseAtThisRound = false;
    /// <summary>
    /// Read by the coroutines' wait loops. A WaitForSeconds already in progress still finishes, so
    /// a pause takes effect at the next check.
    /// </summary>
    public bool IsGamePause = false;
    /// <summary>
    /// Copied from StartRun. When true, BallTrailAnim plays the Ready/Fight banner and waits 2.1 s
    /// before the toss.
    /// </summary>
    public bool WillReadyFightShow = false;

    //Enum
    public enum SequenceStates{ From, To, Lose, ManBLose };   
    public enum MissHitState { TooLate, TooEarly, WrongSide, None };
    /// <summary>
    /// Selects the branch of BallTrailAnim's main loop. From frames carry the hit window and ManA's
    /// table touch. To frames carry ManB's table touch and ManBMove. Lose and ManBLose frames play
    /// out once and end the coroutine.
    /// </summary>
    public SequenceStates SequenceState = SequenceStates.From;
    
    //Value
    public string ManAHitPos;
    /// <summary>
    /// A swing counts only when ManACurPos equals ManAHitPos. ManAHitPos and ManBCurPos also build
    /// the lose trail name; for example, B1 and A2 give "Lose-B1-A2 Image".
    /// </summary>
    public string ManACurPos;
    public string ManBCurPos;
    /// <summary>
    /// Compared with ManBCurPos by ManBMove to decide whether ManB slides first. The value "B3"
    /// also picks the earlier table-touch frame and the B3 swing.
    /// </summary>
    public string ManBNextPos;

    /// <summary>
    /// Index of the frame being drawn in BallTrailSequenceTmp. BallTrailAnim advances it and resets
    /// it to 0 on each sequence change. ManASwingAnim reads it to judge timing.
    /// </summary>
    private int curSpriteIndex = 0;
    public int curSpriteIndex_Getter {
        get {
            return curSpriteIndex;
        }
    }

    //Internal Value
    private bool IsInit = false;
    /// <summary>
    /// Filled once by Init and keyed by GameObject name; ChangeTrailImage and ChangeSequence look
    /// names up here. When two children share a name, the first one found is kept.
    /// </summary>
    private Dictionary<string, BallTrail_From> FromBallDict = new Dictionary<string, BallTrail_From>();
    private Dictionary<string, BallTrail_To> ToBallDict = new Dictionary<string, BallTrail_To>();
    private Dictionary<string, BallTrail_Lose> LoseBallDict = new Dictionary<string, BallTrail_Lose>();
    /// <summary>
    /// Each delegate is null-checked and invoked from inside BallTrailAnim at the frame where the
    /// rally changes state or the ball touches a table.
    /// </summary>
    public Set_FromBall_Event Set_FromBall_Delegate;
    public Set_ToBall_Event Set_ToBall_Delegate;
    public Lose_Event Lose_Delegate;
    public Win_Event Win_Delegate;
    public Touch_ManA_Table_Event Touch_ManA_Table_Delegate;
    public Touch_ManB_Table_Event Touch_ManB_Table_Delegate;
    /// <summary>
    /// Frame markers of the current sequence, loaded by ChangeSequence. The first three come only
    /// from From trails, and touchManATableFrame is the From trail's TouchTableFrame.
    /// </summary>
    public int hitBackStartFrame;
    public int hitBackEndFrame;
    public int changeToLoseSequenceFrame;
    public int touchManATableFrame;
    public int touchManBTableFrame;
    /// <summary>
    /// Cached yield objects are reused every frame instead of allocating a new WaitForSeconds. The
    /// Set*Interval methods replace them when the pacing changes.
    /// </summary>
    WaitForSeconds BallTrailFrameInterval = new WaitForSeconds(0.023f);
    WaitForSeconds ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    WaitForSeconds LoseBallTrailAnimDelay = new WaitForSeconds(0.03f);
    WaitForSeconds ToBallTrailAnimDelay = new WaitForSeconds(0.023f);
    WaitForSeconds FromBallTrailAnimDelay = new WaitForSeconds(0.023f);
    WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();
    /// <summary>
    /// Drives the timing of ManBSwingHard and ManBB3Swing, so ManB's swing speed follows the
    /// current To trail's pace. SetToBallFrameInterval keeps it in step with ToBallTrailAnimDelay.
    /// </summary>
    float ToBallFrameInterval = 0.023f;
    float FromBallFrameInterval = 0.023f;

    /// <summary>
    /// One row of a position table, pairing a starting position with two destination position
    /// names.
    /// </summary>
    public class ManStandingInfo {
        public string From;
        public string ToLeft;
        public string ToRight;
    }
    /// <summary>
    /// With this table, every A position sends to B1, and B1 sends to A1 or A2.
    /// </summary>
    public List<ManStandingInfo> ManStandingInfoList_Normal = new List<ManStandingInfo> {
        new ManStandingInfo{From="A1", ToLeft="B1", ToRight="B1"},
        new ManStandingInfo{From="A2", ToLeft="B1", ToRight="B1"},

        new ManStandingInfo{From="B1", ToLeft="A1", ToRight="A2"},
    };
    /// <summary>
    /// Three positions per side. For example, A1 pairs with B2 and B1, while B2 pairs with A1 and
    /// A3.
    /// </summary>
    public List<ManStandingInfo> ManStandingInfoList_Galaxy = new List<ManStandingInfo> {
        new ManStandingInfo{From="A1", ToLeft="B2", ToRight="B1"},
        new ManStandingInfo{From="A2", ToLeft="B3", ToRight="B1"},
        new ManStandingInfo{From="A3", ToLeft="B3", ToRight="B1"},

        new ManStandingInfo{From="B1", ToLeft="A1", ToRight="A2"},
        new ManStandingInfo{From="B2", ToLeft="A1", ToRight="A3"},
        new ManStandingInfo{From="B3", ToLeft="A1", ToRight="A3"},
    };

    /// <summary>
    /// Must run before StartRun, because the trail dictionaries and the UI scaling are built here.
    /// </summary>
    public void Init()
    {
        // The lookup and the scaling run only once. ResolutionAdjust multiplies current positions,
        // so a second run would scale them again.
        if (IsInit == false)
        {
            // The parameterless GetComponentsInChildren returns components on active objects only,
            // so trail objects must be active when Init runs.
            BallTrail_From[] allFromBall = gameObject.transform.GetComponentsInChildren<BallTrail_From>();
            BallTrail_To[] allToBall = gameObject.transform.GetComponentsInChildren<BallTrail_To>();
            BallTrail_Lose[] allLoseBall = gameObject.transform.GetComponentsInChildren<BallTrail_Lose>();
            for (int cnt=0; cnt<allFromBall.Length; cnt++) {
                if (FromBallDict.ContainsKey(allFromBall[cnt].gameObject.name) == false) {
                    FromBallDict.Add(allFromBall[cnt].gameObject.name, allFromBall[cnt]);
                }
            }
            for (int cnt=0; cnt<allToBall.Length; cnt++) {
                if (ToBallDict.ContainsKey(allToBall[cnt].gameObject.name) == false) {
                    ToBallDict.Add(allToBall[cnt].gameObject.name, allToBall[cnt]);
                }
            }
            for (int cnt=0; cnt<allLoseBall.Length; cnt++) {
                if (LoseBallDict.ContainsKey(allLoseBall[cnt].gameObject.name) == false) {
                    LoseBallDict.Add(allLoseBall[cnt].gameObject.name, allLoseBall[cnt]);
                }
            }
            IsInit = true;

            //Resolution Adjust
            ResolutionAdjust();
        }
        // Runs on every call, restoring ManA's swing frames to the Normal set even after a
        // previous rally switched them to Black.
        ManASwingSequenceTmp = NormalSwingSequence;
	}

    /// <summary>
    /// Draws ManB's toss at 0.05 s per frame. It runs alongside BallTrailAnim, which starts it and
    /// only waits 0.2 s before drawing the toss trail.
    /// </summary>
    public IEnumerator ManBTossBallAnim() {
        for (int cnt=0; cnt<ManBTossBallSequence.Length; cnt++){
            ManBImage.sprite = ManBTossBallSequence[cnt];
            while (IsGamePause)
                yield return WaitForEndOfFrameDelay;
            
            yield return new WaitForSeconds(0.05f);
        }
    }

	/// <summary>
	/// Plays one whole rally. It resets per-rally state, optionally shows Ready/Fight, plays the
	/// toss and the first shot, then loops through From, To and Lose sequences until a Lose
	/// sequence reaches its last frame.
	/// </summary>
	IEnumerator BallTrailAnim () {   
        // Restores the per-rally state before anything is drawn, including the Normal sprite sets
        // that a previous lose may have swapped to Black.
        IsManBLoseAtThisRound = false;
        ManASwingSequenceTmp = NormalSwingSequence;
        ManAA3SwingSequenceTmp = NormalA3SwingSequence;
        ManBSwingSequenceTmp = NormalSwingSequence;
        ManBB3SwingSequenceTmp = NormalB3SwingSequence;
        if (BallTrailImageTmp != null)
            BallTrailImageTmp.sprite = NothingSprite;
        curSpriteIndex = 0;

        MissHitInfo = MissHitState.None;

        // On this timeline the names fade out at 0.6 s and READY slides in by 1.0 s. After a 0.1 s
        // hold READY leaves, FIGHT slides in from 1.8 s to 2.1 s, and at about 2.4 s both banners
        // are hidden and repositioned. That last step lands inside the 0.5 s wait that follows.
        if (WillReadyFightShow) {
            //Ready & Fight Text
            ReadyImage.gameObject.SetActive(true);
            FightImage.gameObject.SetActive(true);
            LeanTween.delayedCall(0.6f, ()=>{
                LeanTween.textAlpha(ManBNameTextLine1.rectTransform, 0f, 0.25f);
                LeanTween.textAlpha(ManBNameTextLine2.rectTransform, 0f, 0.25f);
            });
            LeanTween.delayedCall(0.6f, ()=>{
                LeanTween.delayedCall(0.1f, ()=>{
                    LeanTween.alpha(ReadyImage.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);

                    ReadyText.text = "READY";
                    LeanTween.textAlpha(ReadyText.rectTransform, 1f, 0.6f).setEase(LeanTweenType.easeOutSine);
                });
                LeanTween.moveLocalX(ReadyImage.gameObject, 0f, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>{
                    LeanTween.delayedCall(0.1f, ()=>{
                        LeanTween.moveLocalX(ReadyImage.gameObject, -100f, 0.3f).setOnComplete(()=>{
                            LeanTween.moveLocalX(ReadyImage.gameObject, -2000f, 0.8f).setEase(LeanTweenType.easeOutSine);
                            LeanTween.alpha(ReadyImage.rectTransform, 0f, 0.1f);

                            LeanTween.textAlpha(ReadyText.rectTransform, 0f, 0.1f);
                        });

                        LeanTween.delayedCall(0.7f, ()=>{
                            LeanTween.alpha(FightImage.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);

                            LeanTween.textAlpha(FightText.rectTransform, 1f, 0.3f).setEase(LeanTweenType.easeOutSine);
                            LeanTween.moveLocalX(FightImage.gameObject, 0f, 0.3f).setEase(LeanTweenType.easeOutQuint).setOnComplete(()=>{
                                LeanTween.delayedCall(0.3f, ()=>{
                                    FightImage.color = OGGameUtil.HexToColor("FFFFFF00");
                                    FightText.color = OGGameUtil.HexToColor("16161600");
                                    ReadyImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                    FightImage.transform.localPosition = new Vector3(384f, 735f, 0f);
                                    ReadyImage.gameObject.SetActive(false);
                                    FightImage.gameObject.SetActive(false);
                                });
                            });
                        });
                    });
                });
            });
            // Matches the moment FIGHT finishes sliding in; the banner clean-up still runs from
            // its tween callback afterwards.
            yield return new WaitForSeconds(2.1f);
        }



        yield return new WaitForSeconds(0.5f);
        while (IsGamePause) {
            yield return WaitForEndOfFrameDelay;
        }

        //Start Man B Toss Ball
        StartCoroutine("ManBTossBallAnim");
        // The toss coroutine keeps running in parallel. This only delays the toss trail by 0.2 s.
        while (IsGamePause) {
            yield return WaitForEndOfFrameDelay;
        }
        yield return new WaitForSeconds(0.2f);

        //Show BallTrail
        BallTrailImageTmp = TossBallTrailImage;
        // The toss trail is drawn at a fixed 0.04 s per frame and does not check the pause flag.
        BallTrailImageTmp.color = Color.black;
        BallTrailSequenceTmp = TossBallTrialSequence;
        BallTrailImageTmp.enabled = true;
        for (int cnt = 0; cnt < BallTrailSequenceTmp.Length ; cnt++) {
            BallTrailImageTmp.sprite = BallTrailSequenceTmp[cnt];
            yield return new WaitForSeconds(0.04f); 
        }

        while (IsGamePause) {
            yield return WaitForEndOfFrameDelay;
        }
        //Start Man B Swing
        StartCoroutine("ManBSwing");
        
        //Start First From BallTrail Normal
        ChangeTrailImage("FirstBallTrail Image");
        // ChangeTrailImage swaps the visible Image, and ChangeSequence loads that trail's sprites
        // and hit-window markers. Both must run before the loop below reads hitBackStartFrame and
        // hitBackEndFrame.
        ChangeSequence("FirstBallTrail Image");
        while (IsGamePause) {
            yield return WaitForEndOfFrameDelay;
        }

        // Plays the first incoming trail at a fixed 0.028 s per frame, using the hit window loaded
        // from "FirstBallTrail Image".
        for (int cnt=0; cnt < BallTrailSequenceTmp.Length; cnt++) {
            BallTrailImageTmp.sprite = BallTrailSequenceTmp[cnt];
            // Opens the hit window and starts the table-touch flash at the same frame.
            if (cnt == hitBackStartFrame) {
                IsAbleToHitBack = true;
                StartCoroutine("TouchTableEffectAnim");
            } 
            // Two frames before the window closes, the visible Image becomes the lose trail, while
            // the sprites drawn still come from the first trail's sequence.
            if (cnt == hitBackEndFrame - 2) {
                ChangeTrailImage("Lose-B1-A1 Image");
            }
            // At the last window frame with no hit, the rally switches to the lose sequence and
            // the swing frames become the Black set. curSpriteIndex restarts at 0 for the main
            // loop.
            if (cnt == hitBackEndFrame) {
                IsAbleToHitBack = false;
                if (IsHitBack == false)  {
                    //Change To Lose Sequence
                    SequenceState = SequenceStates.Lose;
                    ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                    ManASwingSequenceTmp = BlackSwingSequence;
                    ManBB3SwingSequenceTmp = BlackB3SwingSequence;
                    ManBSwingSequenceTmp = BlackSwingSequence;

                    ChangeSequence("Lose-B1-A1 Image");
                    if (Lose_Delegate != null)
                        Lose_Delegate();
                    curSpriteIndex = 0;
                    break;
                }
            }
            // Checked on every frame, so a hit raised anywhere in the window, including on
            // hitBackEndFrame, switches to To right away.
            if (IsHitBack == true) {
                //Change To To Sequence
                SequenceState = SequenceStates.To;
                IsHitBack = false;
                if (Set_ToBall_Delegate != null)
                    Set_ToBall_Delegate();
                curSpriteIndex = 0;
                break;
            }
            while (IsGamePause) {
                yield return WaitForEndOfFrameDelay;
            }
            // This fixed delay does not use FromBallTrailAnimDelay, so the A3 swing's speed change
            // only affects the main loop.
            yield return new WaitForSeconds(0.028f); 
        }

        // Each branch yields once per frame. After a state change it resets the index and uses
        // continue, which skips both the pause check and the increment so the new sequence starts
        // at frame 0.
        while (true) {
            // The From branch draws the ball toward ManA. It opens the hit window at
            // hitBackStartFrame, switches the visible trail at changeToLoseSequenceFrame, and
            // decides between To and Lose on the last frame.
            if (SequenceState == SequenceStates.From) {
                //From
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                // The window opens here but closes only on the last frame of the sequence, not at
                // hitBackEndFrame as in the first loop.
                if (curSpriteIndex == hitBackStartFrame) {
                    IsAbleToHitBack = true;
                    StartCoroutine("TouchTableEffectAnim");
                } 
                // A hit switches to To on the next frame. The To sequence itself is not loaded
                // here, so Set_ToBall_Delegate is the hook invoked at that switch.
                if (IsHitBack == true) {
                    //Change To To Sequence
                    SequenceState = SequenceStates.To;
                    IsHitBack = false;
                    if (Set_ToBall_Delegate != null)
                        Set_ToBall_Delegate();
                    curSpriteIndex = 0;
                    yield return FromBallTrailAnimDelay;
                    continue;
                }
                // Shows the lose trail Image early. ChangeSequence for the same name runs only if
                // the last frame passes without a hit.
                if (curSpriteIndex == changeToLoseSequenceFrame) {
                    ChangeTrailImage("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                }
                // Last From frame: the window closes, and the rally either turns into a return,
                // when a hit landed on this frame, or into a lose.
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1) {
                    IsAbleToHitBack = false;
                    if (IsHitBack == true) {
                        //Change To To Sequence
                        SequenceState = SequenceStates.To;
                        MissHitInfo = MissHitState.None;
                        IsHitBack = false;
                        if (Set_ToBall_Delegate != null)
                            Set_ToBall_Delegate();
                        curSpriteIndex = 0;
                        yield return FromBallTrailAnimDelay;
                        continue;
                    } 

                    //Change To Lose Sequence
                    SequenceState = SequenceStates.Lose;
                    // From here on, any swing started by either player draws the Black frame sets.
                    ManAA3SwingSequenceTmp = BlackA3SwingSequence;
                    ManASwingSequenceTmp = BlackSwingSequence;
                    ManBB3SwingSequenceTmp = BlackB3SwingSequence;
                    ManBSwingSequenceTmp = BlackSwingSequence;

                    // The lose name uses ManB's current position and the position ManA needed to
                    // hit from, such as "Lose-B1-A1 Image". Its frame interval is applied through
                    // SetLoseBallFrameInterval.
                    ChangeSequence("Lose-" + ManBCurPos + "-" + ManAHitPos + " Image");
                    if (Lose_Delegate != null)
                        Lose_Delegate();
                    curSpriteIndex = 0;
                    yield return FromBallTrailAnimDelay;
                    continue;
                }
                // The ManA table touch fires once, at the From trail's TouchTableFrame, with the
                // delegate and the table sound.
                if (curSpriteIndex == touchManATableFrame) {
                    if (Touch_ManA_Table_Delegate != null)
                        Touch_ManA_Table_Delegate();

                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.TouchTable);
                }
                // Uses the cached delay that ManASwingAnim can shorten during an A3 swing.
                yield return FromBallTrailAnimDelay;
            }
            else if (SequenceState == SequenceStates.To) {
                //To
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                // ManB reacts at a frame counted back from the end of the To sequence. For a
                // 30-frame sequence that is frame 15 for B3, frame 29 for a normal return and
                // frame 26 for a hard one.
                if (ManBNextPos == "B3") {
                    if (curSpriteIndex == BallTrailSequenceTmp.Length-15) {
                        if (Touch_ManB_Table_Delegate != null)
                            Touch_ManB_Table_Delegate();

                        ManBMove();
                    }
                } 
                else if (IsSwingHard == false) {
                    // Only this case triggers on the same last frame that also fires
                    // Set_FromBall_Delegate below, so ManBMove runs just before the next incoming
                    // sequence.
                    if (curSpriteIndex == BallTrailSequenceTmp.Length - 1) {
                        if (Touch_ManB_Table_Delegate != null)
                            Touch_ManB_Table_Delegate();

                        ManBMove();
                    }
                } else if (IsSwingHard == true) {
                    // A hard return triggers ManB three frames earlier than a normal one, leaving
                    // time for ManBSwingHard's lunge.
                    if (curSpriteIndex == BallTrailSequenceTmp.Length - 4) {
                        if (Touch_ManB_Table_Delegate != null)
                            Touch_ManB_Table_Delegate();

                        ManBMove();
                    }
                } 

                // The end of the To sequence hands over to the next incoming ball.
                // Set_FromBall_Delegate fires, and the From branch then reads the arrays current
                // at that moment.
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1) {
                    if (Set_FromBall_Delegate != null)
                        Set_FromBall_Delegate();
                    curSpriteIndex = 0;
                    yield return ToBallTrailAnimDelay;
                    continue;
                }
                yield return ToBallTrailAnimDelay;
            }
            else if (SequenceState == SequenceStates.Lose || SequenceState == SequenceStates.ManBLose) {
                //Lose
                if (curSpriteIndex == BallTrailSequenceTmp.Length - 1) { break; }
                // Draws every Lose frame except the last: for a 10-frame sequence, frames 0 to 8
                // appear and the coroutine ends when the index reaches 9.
                BallTrailImageTmp.sprite = BallTrailSequenceTmp[curSpriteIndex];
                yield return LoseBallTrailAnimDelay;
            }
            // The pause check sits after the frame's yield so the index is not advanced while
            // paused.
            while (IsGamePause) {
                yield return WaitForEndOfFrameDelay;
            }
            // Reached only when no branch used continue, so every sequence starts at 0 and
            // advances one frame per pass.
            curSpriteIndex++;
        }
	}

    /// <summary>
    /// Starts ManB's swing for ManBNextPos. If ManB changes position, a 0.05 s slide runs first and
    /// the swing starts from its completion callback. A ManBNextPos outside B1 to B3 does nothing
    /// in either case.
    /// </summary>
    public void ManBMove() {
        if (ManBCurPos != ManBNextPos) {
            switch (ManBNextPos) {
                case "B1":
                // The B1 target matches the position ResetOnLeaveScene restores, and both are
                // scaled by UIScaleFactor so they agree on every resolution.
                LeanTween.moveLocal(ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
                    if (IsSwingHard == false)
                        StartCoroutine("ManBSwing");
                    else
                        StartCoroutine("ManBSwingHard");
                });
                break;
                case "B2":
                LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
                    if (IsSwingHard == false)
                        StartCoroutine("ManBSwing");
                    else
                        StartCoroutine("ManBSwingHard");
                });
                break;
                case "B3":
                // B3 slides to the same coordinates as B2 but plays the B3 swing on the separate
                // ManBB3Image.
                LeanTween.moveLocal(ManBImage.gameObject, new Vector3(195f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(()=>{
                    StartCoroutine("ManBB3Swing");
                });
                break;
                default:
                break;
            }
        }
        else {
            // With no move, the swing starts at once. B1 and B2 choose the hard or normal swing
            // from IsSwingHard, and B3 always uses the B3 swing.
            switch (ManBNextPos) {
                case "B1":
                    if (IsSwingHard == false)
                        StartCoroutine("ManBSwing");
                    else
                        StartCoroutine("ManBSwingHard");
                    break;
                case "B2":
                    if (IsSwingHard == false)
                        StartCoroutine("ManBSwing");
                    else
                        StartCoroutine("ManBSwingHard");
                    break;
                case "B3":
                    StartCoroutine("ManBB3Swing");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the ordinary ManB Image, plays the hit sound and steps through ManBSwingSequenceTmp.
    /// The sequence is normally Normal but becomes Black after a lose.
    /// </summary>
    public IEnumerator ManBSwing() {
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;

        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongEnemy);
        
        // A full swing ends by restoring frame 0. A swing in a round ManB loses plays six frames
        // at 0.045 s and stays on the sixth, so the array must hold at least six sprites.
        if (IsManBLoseAtThisRound == false) {
            ManBSwingAnimDelay = new WaitForSeconds(0.04f);
            for (int cnt=0; cnt<ManBSwingSequenceTmp.Length; cnt++) {
                ManBImage.sprite = ManBSwingSequenceTmp[cnt];
                while (IsGamePause) {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        } else {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);
            for (int cnt=0; cnt<6; cnt++) {
                ManBImage.sprite = ManBSwingSequenceTmp[cnt];
                while (IsGamePause) {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
        }

        // The delay is restored to 0.04 s so the next swing starts from the default pace.
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// A swing with a lunge. ManB shifts by (200, -70) over 1.5 intervals and holds for four
    /// intervals, then rotates to zero and slides back while the sound plays and the frames run.
    /// With a 0.023 s interval the lunge takes 0.0345 s and the hold 0.092 s.
    /// </summary>
    public IEnumerator ManBSwingHard() { //ManB B1-SS, B2-SS, B1-SA, B2-SA
        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        
        // The starting position is captured before the lunge so the return tween restores it
        // exactly.
        Vector3 manBPosTmp = ManBImage.gameObject.transform.localPosition;
        LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp + new Vector3(200f, -70f, 0f), ToBallFrameInterval * 1.5f).setEase(LeanTweenType.easeOutBack);
        if (IsManBLoseAtThisRound == false) {
            // Frames step at the current To trail's interval, so the swing keeps pace with the
            // ball trail.
            ManBSwingAnimDelay = new WaitForSeconds(ToBallFrameInterval);

            yield return new WaitForSeconds(ToBallFrameInterval * 4f);
             LeanTween.rotateZ(ManBImage.gameObject, 0f, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);

            for (int cnt=0; cnt<ManBSwingSequenceTmp.Length; cnt++) {
                ManBImage.sprite = ManBSwingSequenceTmp[cnt];
                while (IsGamePause) {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
            ManBImage.sprite = ManBSwingSequenceTmp[0];
        } else {
            ManBSwingAnimDelay = new WaitForSeconds(0.045f);

            yield return new WaitForSeconds(ToBallFrameInterval * 4f);
            LeanTween.rotateZ(ManBImage.gameObject, 0f, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocal(ManBImage.gameObject, manBPosTmp, ToBallFrameInterval).setEase(LeanTweenType.easeOutBack);
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);

            for (int cnt=0; cnt<6; cnt++) {
                ManBImage.sprite = ManBSwingSequenceTmp[cnt];
                while (IsGamePause) {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return ManBSwingAnimDelay;
            }
        }

        // Returned to 0.04 s so a following ManBSwing does not inherit the To pace.
        ManBSwingAnimDelay = new WaitForSeconds(0.04f);
    }

    /// <summary>
    /// Plays the B3 swing on its own Image, then hands display back to ManBImage with both Images
    /// reset to their Normal first frames.
    /// </summary>
    public IEnumerator ManBB3Swing() {
        ManBImage.enabled = false;
        ManBB3Image.enabled = true;

        // Each frame is 15/16 of the To interval: 0.023 s gives about 0.0216 s.
        float delay = 15f * ToBallFrameInterval/16f;
        for (int cnt=0; cnt<ManBB3SwingSequenceTmp.Length; cnt++) {
            ManBB3Image.sprite = ManBB3SwingSequenceTmp[cnt];
            while (IsGamePause) {
                yield return WaitForEndOfFrameDelay;
            }

            // At frame 7 the hit sound plays and the swing holds for two extra frame delays, about
            // 0.043 s at the default interval.
            if (cnt == 7) {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);

                yield return new WaitForSeconds(delay *2f);
            }
            yield return new WaitForSeconds(delay);
        }

        ManBImage.enabled = true;
        ManBB3Image.enabled = false;
        ManBB3Image.sprite = NormalB3SwingSequence[0];
        ManBImage.sprite = NormalSwingSequence[0];
    }

	/// <summary>
	/// Judges and animates ManA's swing. A3 uses its own Image and raises IsHitBack partway through
	/// the swing. Other positions raise IsHitBack at once on a valid hit. A miss records why in
	/// MissHitInfo.
	/// </summary>
	IEnumerator ManASwingAnim () { //ManA A1-BS, A2-BS, A1-BA, A2-BA, A1-A3S, A2-A3S, A1-A3A, A2-A3A, A3-A3S, A3-A3A
        // The A3 path swaps to ManAA3Image for the whole swing and restores ManAImage at the end.
        if (ManACurPos == "A3") {
            IsInSwingColddown = true;
            // A hit needs the window open and ManA at the required position. Closing the window at
            // once keeps a second swing from counting twice.
            if (IsAbleToHitBack && ManACurPos == ManAHitPos) {
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;

                ManAImage.enabled = false;
                ManAA3Image.enabled = true;

                // The remaining From frames are spread over 0.207 s. With hitBackEndFrame 20 and
                // curSpriteIndex 11 the delay is 0.207 / 9 = 0.023 s. The new delay stays in
                // effect until SetFromBallFrameInterval replaces it.
                float delay = (207f/1000f) / (hitBackEndFrame-curSpriteIndex);
                FromBallTrailAnimDelay = new WaitForSeconds(delay);
                for (int cnt=0; cnt<ManAA3SwingSequenceTmp.Length; cnt++) {
                    // IsHitBack rises only at the seventh swing frame, so the ball switches to To
                    // when the racket reaches it. It is cleared once the swing ends.
                    if (cnt == 6) {
                        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);
                        IsHitBack = true;
                    }
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[cnt];
                    while (IsGamePause) {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                }
                IsHitBack = false;

                yield return new WaitForSeconds(0.023f);

                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
            } else {
                // The first matching reason wins: wrong position, then a rally already lost, then
                // a swing before the window opened. Otherwise MissHitInfo keeps its previous
                // value.
                if (ManACurPos != ManAHitPos) {
                    MissHitInfo = MissHitState.WrongSide;
                } else if (SequenceState == SequenceStates.Lose) {
                    MissHitInfo = MissHitState.TooLate;
                } else if (curSpriteIndex < hitBackStartFrame)  {
                    MissHitInfo = MissHitState.TooEarly;
                }

                ManAImage.enabled = false;
                ManAA3Image.enabled = true;

                for (int cnt=0; cnt<ManAA3SwingSequenceTmp.Length; cnt++) {
                    ManAA3Image.sprite = ManAA3SwingSequenceTmp[cnt];
                    while (IsGamePause) {
                        yield return WaitForEndOfFrameDelay;
                    }
                    yield return new WaitForSeconds(0.023f);
                }
                
                IsHitBack = false;

                yield return new WaitForSeconds(0.023f);

                ManAImage.enabled = true;
                ManAA3Image.enabled = false;
                ManAImage.sprite = ManASwingSequenceTmp[0];
            }
            IsInSwingColddown = false;
        } else {
            IsInSwingColddown = true;
            // Outside A3 the hit registers at once, before any frame is drawn. BallTrailAnim picks
            // it up on its next frame.
            if (IsAbleToHitBack && ManACurPos == ManAHitPos) {
                IsHitBack = true;
                IsAbleToHitBack = false;
                MissHitInfo = MissHitState.None;
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PingPongPlayer);

            } else {
                // Uses the same miss order as the A3 path.
                if (ManACurPos != ManAHitPos) {
                    MissHitInfo = MissHitState.WrongSide;
                } else if (SequenceState == SequenceStates.Lose) {
                    MissHitInfo = MissHitState.TooLate;
                } else if (curSpriteIndex < hitBackStartFrame)  {
                    MissHitInfo = MissHitState.TooEarly;
                }
            }

            ManAImage.enabled = true;
            ManAA3Image.enabled = false;

            // The swing plays at 0.023 s per frame whether or not it hit, and ends back on frame
            // 0.
            for (int cnt=0; cnt<ManASwingSequenceTmp.Length; cnt++) {
                ManAImage.sprite = ManASwingSequenceTmp[cnt];
                while (IsGamePause) {
                    yield return WaitForEndOfFrameDelay;
                }
                yield return new WaitForSeconds(0.023f);
            }

            ManAImage.sprite = ManASwingSequenceTmp[0];
            IsInSwingColddown = false;
        }
    }

    /// <summary>
    /// Flashes the table effect at 0.018 s per frame. This loop does not wait on IsGamePause.
    /// </summary>
    IEnumerator TouchTableEffectAnim() {
        
        for (int cnt=0; cnt<TableEffectSpriteSequence.Length; cnt++) {
            TableEffectImage.sprite = TableEffectSpriteSequence[cnt];
            
            yield return new WaitForSeconds(0.018f); 
        }
    }

    /// <summary>
    /// Each call starts a new swing coroutine even if one is still running. IsInSwingColddown
    /// reports whether one is in progress.
    /// </summary>
    public void ManASwing() {
        StartCoroutine("ManASwingAnim");
    } 

    /// <summary>
    /// Starts the rally by string name, which is what lets StopRun stop it with
    /// StopCoroutine(string).
    /// </summary>
    public void StartRun (bool willReadyFightShow) {
        WillReadyFightShow = willReadyFightShow;
        StartCoroutine("BallTrailAnim");
    }

    /// <summary>
    /// Stops only the rally coroutine. Swings, tosses and tweens it has already started keep
    /// running.
    /// </summary>
    public void StopRun () {
        StopCoroutine("BallTrailAnim");
    }

    //Utility
    public void ChangeTrailImage(string trailName) {
        // Blanks and hides the old trail, then shows the named one in black. The From, To and Lose
        // dictionaries are checked in that order, and an unknown name leaves the current trail
        // blank and hidden.
        BallTrailImageTmp.sprite = NothingSprite;
        BallTrailImageTmp.enabled = false;
        if (FromBallDict.ContainsKey(trailName)) {
            BallTrailImageTmp = FromBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
            // For From trails, the table flash is placed 102 units below the trail's touch point,
            // scaled by UIScaleFactor. At scale 1 the offset is exactly 102.
            TableEffectImage.rectTransform.localPosition =  FromBallDict[trailName].TouchEffectPos - new Vector3(0, 102, 0)*Singleton<GameMgr>.Instance.UIScaleFactor;
        }
        else if (ToBallDict.ContainsKey(trailName)) {
            BallTrailImageTmp = ToBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
        else if (LoseBallDict.ContainsKey(trailName)) {
            BallTrailImageTmp = LoseBallDict[trailName].TrailImage;
            BallTrailImageTmp.color = Color.black;
            BallTrailImageTmp.enabled = true;
        }
    }

    /// <summary>
    /// Loads the named trail's sprites and frame data into the shared fields. Only From trails
    /// carry hit-window markers, so the markers from the last From trail stay in place during To
    /// and Lose.
    /// </summary>
    public void ChangeSequence(string trailName) {
        if (FromBallDict.ContainsKey(trailName)) {
            hitBackStartFrame = FromBallDict[trailName].HitBackStartFrame;
            hitBackEndFrame = FromBallDict[trailName].HitBackEndFrame;
            changeToLoseSequenceFrame = FromBallDict[trailName].ChangeToLoseTrailFrame;
            touchManATableFrame = FromBallDict[trailName].TouchTableFrame;
            BallTrailSequenceTmp = FromBallDict[trailName].SpriteSequence;
        }
        else if (ToBallDict.ContainsKey(trailName)) {            
            BallTrailSequenceTmp = ToBallDict[trailName].SpriteSequence;
            touchManBTableFrame = ToBallDict[trailName].TouchTableFrame;
        }
        else if (LoseBallDict.ContainsKey(trailName)) {
            BallTrailSequenceTmp = LoseBallDict[trailName].SpriteSequence;
            // Lose trails carry their own pace, which replaces the cached Lose delay.
            SetLoseBallFrameInterval(LoseBallDict[trailName].FrameInterval);
        }
    }

    /// <summary>
    /// Rebuilds the cached From delay, also undoing any speed change an A3 swing applied.
    /// </summary>
    public void SetFromBallFrameInterval(float interval) {
        FromBallFrameInterval = interval;
        FromBallTrailAnimDelay = new WaitForSeconds(interval);
    }
    public void SetLoseBallFrameInterval(float interval) {
        LoseBallTrailAnimDelay = new WaitForSeconds(interval);
    }
    /// <summary>
    /// Updates both the cached yield and the float so the To trail and ManB's hard and B3 swings
    /// stay in step.
    /// </summary>
    public void SetToBallFrameInterval(float interval) {
        ToBallTrailAnimDelay = new WaitForSeconds(interval);
        ToBallFrameInterval = interval;
    }

    public void SetManBNextPos (string nextPos) {
        ManBNextPos = nextPos;
    }

    /// <summary>
    /// Only sets the flag; coroutines notice it at their next check and LeanTween tweens keep
    /// running.
    /// </summary>
    public void Pause(bool pause) {
        IsGamePause = pause;
    }

    /// <summary>
    /// Returns the scene to its pre-rally state: all coroutines on this component stop, every Image
    /// and text goes back to its idle look, flags clear, and both players return to their B1 and A1
    /// spots.
    /// </summary>
    public void ResetOnLeaveScene() {
        StopAllCoroutines();
        BallTrailImageTmp.sprite = NothingSprite;
        curSpriteIndex = 0;
        // Only tweens on TapToRestartText are cancelled here.
        LeanTween.cancel(TapToRestartText.gameObject);

        ManAImage.sprite = NormalSwingSequence[0];
        ManAImage.enabled = true;
        ManAA3Image.enabled = false;
        
        ManBImage.sprite = NormalSwingSequence[0];
        ManBImage.enabled = false;
        ManBB3Image.enabled = false;
		ManBFirstLookImage.enabled = true;
        
        ReadyImage.gameObject.SetActive(false);
        FightImage.gameObject.SetActive(false);

		ManAWinLoseImage.enabled = false;
		ManBWinLoseImage.enabled = false;

		ManASurpriseImage.enabled = false;
		ManBSurpriseImage.enabled = false;
        HitOnTableNotificationImage.enabled = false;

        ReadyText.color = OGGameUtil.HexToColor("16161600");
        FightText.color = OGGameUtil.HexToColor("16161600");
        MissHitInfoText.text = string.Empty;
        TableImage.sprite = NormalTableSprite;
        TapToRestartText.color = new Color(1f, 1f, 1f, 0f);
        
        // The same defaults BallTrailAnim expects at the start of a rally: state From, window
        // closed and no pending hit.
        IsBallFromLeft = true;
        IsFromSequence = true;
        IsAbleToHitBack = false;
        IsHitBack = false;
        IsInSwingColddown = false;
        IsSwingHard = false;
        IsManBLoseAtThisRound = false;
        IsGamePause =  false;
        SequenceState = SequenceStates.From;

        // Positions are multiplied by UIScaleFactor, as ResolutionAdjust does, so a reset lands
        // where the first layout placed the players.
        ManAImage.rectTransform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
        ManAHitPos = "A1";
        ManACurPos = "A1";
        ManBCurPos = "B1";
        ManBNextPos = "B1";
	}

    /// <summary>
    /// Scales the players, table and related Images by UIScaleFactor, and multiplies their current
    /// positions by it. It must run only once, which Init's guard ensures.
    /// </summary>
    public void ResolutionAdjust() {
        float scaleFactor = Singleton<GameMgr>.Instance.UIScaleFactor;
        float tableScale = 0f;
        tableScale = TableImage.rectTransform.sizeDelta.x * scaleFactor;

        // ManA and its win/lose Image get a negative X scale, which mirrors them horizontally.
        ManAImage.rectTransform.localScale = new Vector3(-scaleFactor, scaleFactor, 1);
        ManBImage.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        ManAA3Image.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        ManBB3Image.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        TableImage.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);

        ManAWinLoseImage.rectTransform.localScale = new Vector3(-scaleFactor, scaleFactor, 1);
        ManBWinLoseImage.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        
        ManBFirstLookImage.rectTransform.localScale = new Vector3(scaleFactor, scaleFactor, 1);

        ManAImage.rectTransform.localPosition = ManAImage.rectTransform.localPosition * scaleFactor;
        ManBImage.rectTransform.localPosition = ManBImage.rectTransform.localPosition * scaleFactor;
        ManBB3Image.rectTransform.localPosition = ManBB3Image.rectTransform.localPosition * scaleFactor;
        ManAA3Image.rectTransform.localPosition = ManAA3Image.rectTransform.localPosition * scaleFactor;
        ManBFirstLookImage.rectTransform.localPosition = ManBFirstLookImage.rectTransform.localPosition * scaleFactor;

        //BallTrail
        foreach(var item in FromBallDict) {
            item.Value.TrailImage.rectTransform.localScale = new Vector3(item.Value.TrailImage.rectTransform.localScale.x*scaleFactor, item.Value.TrailImage.rectTransform.localScale.y*scaleFactor, item.Value.TrailImage.rectTransform.localScale.z);
            // Subtracting x·(1−s) leaves x·s: with x = 100 and s = 0.8 the trail moves to 80. Y is
            // left unscaled.
            item.Value.TrailImage.rectTransform.localPosition = item.Value.TrailImage.rectTransform.localPosition - new Vector3(item.Value.TrailImage.rectTransform.localPosition.x * (1-scaleFactor), 0, 0);
        }
        foreach(var item in ToBallDict) {
            item.Value.TrailImage.rectTransform.localScale = new Vector3(item.Value.TrailImage.rectTransform.localScale.x*scaleFactor, item.Value.TrailImage.rectTransform.localScale.y*scaleFactor, item.Value.TrailImage.rectTransform.localScale.z);
            item.Value.TrailImage.rectTransform.localPosition = item.Value.TrailImage.rectTransform.localPosition - new Vector3(item.Value.TrailImage.rectTransform.localPosition.x * (1-scaleFactor), 0, 0);
        }
        foreach(var item in LoseBallDict) {
            item.Value.TrailImage.rectTransform.localScale = new Vector3(item.Value.TrailImage.rectTransform.localScale.x*scaleFactor, item.Value.TrailImage.rectTransform.localScale.y*scaleFactor, item.Value.TrailImage.rectTransform.localScale.z);
            item.Value.TrailImage.rectTransform.localPosition = item.Value.TrailImage.rectTransform.localPosition - new Vector3(item.Value.TrailImage.rectTransform.localPosition.x * (1-scaleFactor), 0, 0);
        }
	}

    /// <summary>
    /// Parameterless callback types for the public hooks fired from BallTrailAnim.
    /// </summary>
    public delegate void Set_FromBall_Event();
    public delegate void Set_ToBall_Event();
    public delegate void Lose_Event();
    public delegate void Win_Event();

    public delegate void Touch_ManA_Table_Event();
    public delegate void Touch_ManB_Table_Event();
}
