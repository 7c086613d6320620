using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First-run tutorial on a new save, made by RivalModeScene from ToturialPrefab. Part one is
/// guided: the ball stops in the hit window until the player swings, left then right. Part two is
/// a rally of three returns at tutorial speed, the side to tap shown as each hit window opens.
/// After the last return the rival misses; a miss by
/// the player counts a retry and replays the part. Passing saves the pass and hands over to the
/// real match.
/// </summary>
public class RivalModeTutorial : MonoBehaviour
{
    public Text HintText;

    Core core;
    RivalModeScene scene;

    /// <summary>
    /// The spots the player returns from, in order; the serve always comes to A1.
    /// </summary>
    static readonly string[] FirstPartSpots = { "A1", "A2" };
    static readonly string[] SecondPartSpots = { "A1", "A2", "A1" };
    string[] spots;
    int hitCount = 0;
    int frozenHitCount = -1;
    bool isWaitingForSwing = false;
    bool isHandedOver = false;

    public void Init(Core btCore, RivalModeBridge bridge, RivalModeModel rivalModeModel, RivalModeScene rivalModeScene)
    {
        core = btCore;
        scene = rivalModeScene;

        TechMgr.Datastore.GameDb.isTutorialStart = true;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

        // The tutorial plays its own rallies; the scene's handlers come back at the hand-over.
        core.Set_FromBall_Delegate -= scene.SetFromBall;
        core.Set_ToBall_Delegate -= scene.SetToBall;
        core.Lose_Delegate -= scene.Lose;
        core.Touch_ManA_Table_Delegate -= scene.Touch_ManA_Table;
        core.Touch_ManB_Table_Delegate -= scene.Touch_ManB_Table;
        core.Set_FromBall_Delegate += SetFromBall;
        core.Set_ToBall_Delegate += SetToBall;
        core.Lose_Delegate += Lose;

        core.ManBFirstLookImage.enabled = false;
        scene.ShowHitBtn(1f);

        // A player who passed part one in an earlier session goes on with part two.
        spots = TechMgr.Datastore.GameDb.Tutorial_IsFirstPartPass ? SecondPartSpots : FirstPartSpots;
        StartCoroutine(StartRally(0.5f));
    }

    /// <summary>
    /// Names the side to tap when a hit window opens. In part one the ball also stops there until
    /// the player swings, and goes on 0.1 s after the swing, so a move to the other side completes
    /// first.
    /// </summary>
    void Update()
    {
        if (core == null || isHandedOver)
        {
            return;
        }
        if (!isWaitingForSwing)
        {
            // A swing under way when the window opens plays out first: it returns the ball, or
            // the ball stops once it is over (a swing held by the stop would never end).
            if (core.IsAbleToHitBack && frozenHitCount != hitCount && !(spots == FirstPartSpots && core.IsInSwingColddown))
            {
                frozenHitCount = hitCount;
                HintText.text = core.ManAHitPos == "A1" ? "Tap LEFT" : "Tap RIGHT";
                if (spots == FirstPartSpots)
                {
                    isWaitingForSwing = true;
                    core.Pause(true);
                }
            }
        }
        else if (core.IsInSwingColddown)
        {
            isWaitingForSwing = false;
            HintText.text = string.Empty;
            StartCoroutine(GoOnAfterSwing());
        }
    }

    IEnumerator GoOnAfterSwing()
    {
        yield return new WaitForSeconds(0.1f);
        core.Pause(false);
    }

    IEnumerator StartRally(float delay)
    {
        yield return new WaitForSeconds(delay);
        scene.Reset_WinBall();
        core.StopRun();
        core.Pause(false);
        core.SequenceState = Core.SequenceStates.From;
        core.IsAbleToHitBack = false;
        core.IsHitBack = false;
        hitCount = 0;
        frozenHitCount = -1;
        isWaitingForSwing = false;
        HintText.text = spots == FirstPartSpots ? "Watch the ball" : "Hit it in time";
        core.StartRun(false);
    }

    /// <summary>
    /// The player returned the ball; the rival misses the last return of the part.
    /// </summary>
    public void SetToBall()
    {
        hitCount++;
        core.ManBNextPos = "B1";
        core.IsSwingHard = false;
        core.IsManBLoseAtThisRound = hitCount == spots.Length;
        core.ChangeTrailImage("To-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
        core.ChangeSequence("To-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
        core.SetToBallFrameInterval(0.023f * TechMgr.Datastore.GameDb.TutorialBias);
        HintText.text = "Nice!";
    }

    public void SetFromBall()
    {
        core.ManBCurPos = core.ManBNextPos;
        if (hitCount == spots.Length)
        {
            core.SequenceState = Core.SequenceStates.ManBLose;
            core.ChangeTrailImage("Lose-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
            core.ChangeSequence("Lose-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
            core.SetLoseBallFrameInterval(0.04f);
            StartCoroutine(RallyWon());
        }
        else
        {
            core.SequenceState = Core.SequenceStates.From;
            core.ManAHitPos = spots[hitCount];
            core.ChangeTrailImage("From-" + core.ManBCurPos + "-" + core.ManAHitPos + " Image");
            core.ChangeSequence("From-" + core.ManBCurPos + "-" + core.ManAHitPos + " Image");
            core.SetFromBallFrameInterval(0.03f * TechMgr.Datastore.GameDb.TutorialBias);
        }
    }

    /// <summary>
    /// A miss counts a tutorial retry, which SetUserLevel reads later; a miss in part two also
    /// slows the ball for the next try, up to 1.5 times.
    /// </summary>
    public void Lose()
    {
        TechMgr.Datastore.GameDb.Tutorial_RetryCount++;
        if (spots != FirstPartSpots)
        {
            TechMgr.Datastore.GameDb.TutorialBias = Mathf.Min(TechMgr.Datastore.GameDb.TutorialBias + 0.1f, 1.5f);
        }
        switch (core.MissHitInfo)
        {
            case Core.MissHitState.TooLate:
                HintText.text = "Hit too late!\nTry again";
                break;
            case Core.MissHitState.TooEarly:
                HintText.text = "Hit too early!\nTry again";
                break;
            case Core.MissHitState.WrongSide:
                HintText.text = "Wrong side!\nTry again";
                break;
            default:
                HintText.text = "Missed!\nTry again";
                break;
        }
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        StartCoroutine(StartRally(2f));
    }

    IEnumerator RallyWon()
    {
        HintText.text = "Great!";
        yield return new WaitForSeconds(1.5f);
        if (spots == FirstPartSpots)
        {
            TechMgr.Datastore.GameDb.Tutorial_IsFirstPartPass = true;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            spots = SecondPartSpots;
            HintText.text = "Now in real time!";
            yield return StartRally(1.5f);
        }
        else
        {
            TechMgr.Datastore.GameDb.isTutorialPass = true;
            TechMgr.Datastore.SaveGameDbToDiskIfOk();
            HintText.text = "Well done!";
            yield return new WaitForSeconds(1.5f);
            HandOver();
        }
    }

    /// <summary>
    /// Gives the rally back to the scene and opens the first real match as a save past the tutorial
    /// does.
    /// </summary>
    void HandOver()
    {
        StopRally();
        core.Set_FromBall_Delegate += scene.SetFromBall;
        core.Set_ToBall_Delegate += scene.SetToBall;
        core.Lose_Delegate += scene.Lose;
        core.Touch_ManA_Table_Delegate += scene.Touch_ManA_Table;
        core.Touch_ManB_Table_Delegate += scene.Touch_ManB_Table;
        core.BallTrailImageTmp.enabled = false;
        scene.HideHitBtnImmidiatly();
        scene.Reset_EnterGame();
        Destroy(gameObject);
    }

    void StopRally()
    {
        isHandedOver = true;
        StopAllCoroutines();
        core.StopRun();
        core.Pause(false);
        core.Set_FromBall_Delegate -= SetFromBall;
        core.Set_ToBall_Delegate -= SetToBall;
        core.Lose_Delegate -= Lose;
    }

    /// <summary>
    /// Leaving the scene mid-tutorial: the scene subscribes its own handlers on its next entry and
    /// makes a new tutorial then.
    /// </summary>
    void OnDisable()
    {
        if (core != null && !isHandedOver)
        {
            StopRally();
            Destroy(gameObject);
        }
    }
}
