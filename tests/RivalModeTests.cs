/*
 * Plays the rival mode end to end through a Host from TestGame, reading state back from the
 * GameMgr singleton's RivalModeScene and its Core. The helpers build up a match: Return hands the
 * ball back through the host, LosePoint waits for the enemy to score while nobody swings, and Tap
 * waits for the miss text before replaying the point. Each test starts its own host, either with
 * TestGame.Start or with TestGame.StartAt at a stage and an optional change to the save. It then
 * checks the scene, the in-memory save and, for saved progress, the copy read back from disk.
 */
using Xunit;

/// <summary>
/// The rival mode played through the host: tutorial, rallies, the ladder and the revive.
/// </summary>
public class RivalModeTests
{
    /// <summary>
    /// Assigned by each test or by LoseAMatchToTheRevive; every helper below reads it, so it must
    /// be set before any of them runs.
    /// </summary>
    Host host;

    /// <summary>
    /// Looked up through the singleton on each access rather than cached, so it follows the scene
    /// of whichever host was started last.
    /// </summary>
    static RivalModeScene Scene
    {
        get { return Singleton<GameMgr>.Instance.RivalModeScene; }
    }

    static Core Core
    {
        get { return Scene.BTCore; }
    }

    /// <summary>
    /// Tests call this in a loop until a score reaches its target, rather than assuming how many
    /// calls one point takes.
    /// </summary>
    void Return()
    {
        host.ReturnBall("RivalModeScene", Core);
    }

    /// <summary>
    /// Loses the point under way by not swinging.
    /// </summary>
    void LosePoint()
    {
        // The score is sampled first so the wait passes only on a new enemy point, not on one
        // already counted.
        int enemy = Scene.EnemyScore;
        Assert.True(host.WaitUntil(() => Scene.EnemyScore > enemy));
    }

    /// <summary>
    /// Taps to replay the point once the miss is shown.
    /// </summary>
    void Tap()
    {
        // The tap is sent only once the miss text is non-empty and more than half opaque.
        Assert.True(host.WaitUntil(() => Core.MissHitInfoText.text != string.Empty && Core.MissHitInfoText.color.a > 0.5f));
        host.Do("call RivalModeScene.OnTouchPanelClick");
    }

    /// <summary>
    /// Wins two points at stage 1, then loses three in a row: the match is lost and the revive is offered.
    /// </summary>
    void LoseAMatchToTheRevive()
    {
        host = TestGame.StartAt(1);
        // Two won points first, so the match is lost at 2 to 3 and the revive test can see the
        // enemy score fall back to 2.
        while (Scene.PlayerScore < 2)
        {
            Return();
        }
        for (int cnt = 0; cnt < 3; cnt++)
        {
            // The first lost point needs no tap because play is already running; each later point
            // is replayed by a tap after the previous miss.
            if (cnt > 0) Tap();
            LosePoint();
        }
        // A countdown of 9 is taken as the sign that the revive offer has opened.
        Assert.True(host.WaitUntil(() => Scene.Revive.CountDownText.text == "9"));
    }

    [Fact]
    public void NewSavePlaysTheTutorialThenTheRealMatchAndRecordsThePass()
    {
        host = TestGame.Start();
        Assert.False(TestGame.Save.isTutorialPass);
        Assert.True(host.WaitUntil(() => Scene.GetComponentsInChildren<RivalModeTutorial>().Length == 1));
        // Five returns take the tutorial to its end, after which the rule pop-up replaces it.
        for (int cnt = 0; cnt < 5; cnt++)
        {
            Return();
        }
        Assert.True(host.WaitUntil(() => Scene.GetComponentsInChildren<RivalModeRule>().Length == 1));
        Assert.Empty(Scene.GetComponentsInChildren<RivalModeTutorial>());
        Assert.True(TestGame.Save.isTutorialPass);
        // The pass must also reach the save on disk, not only the in-memory copy.
        Assert.True(TestGame.OnDisk<GameDb>().isTutorialPass);
        Assert.Equal("Tommy", Core.ManBNameTextLine2.text);
    }

    [Fact]
    public void AWrongSwingInTheTutorialsFirstPartCountsARetryAndReplaysThePart()
    {
        host = TestGame.Start();
        Assert.True(host.WaitUntil(() => Scene.GetComponentsInChildren<RivalModeTutorial>().Length == 1));
        RivalModeTutorial tutorial = Scene.GetComponentInChildren<RivalModeTutorial>();
        // Passing true swings to the wrong side, as the wrong-side case of the missed-swing theory
        // also relies on.
        host.Swing("RivalModeScene", Core, true);
        Assert.True(host.WaitUntil(() => tutorial.HintText.text == "Wrong side!\nTry again"));
        Assert.Equal(1, TestGame.Save.Tutorial_RetryCount);
        // The hint goes back to its watch prompt as the part replays, and two returns then pass
        // the first part.
        Assert.True(host.WaitUntil(() => tutorial.HintText.text == "Watch the ball"));
        Return();
        Return();
        Assert.True(host.WaitUntil(() => TestGame.Save.Tutorial_IsFirstPartPass));
    }

    [Fact]
    public void ASwingInTheWindowReturnsTheBallAndNoSwingLosesThePointUntilATapReplaysIt()
    {
        host = TestGame.StartAt(1);
        host.Swing("RivalModeScene", Core);
        // The 1 second limit requires the core to reach To soon after the swing, and the enemy
        // score stays at 0.
        Assert.True(host.WaitUntil(() => Core.SequenceState == Core.SequenceStates.To, 1f));
        Assert.Equal(0, Scene.EnemyScore);

        // The next ball is left alone, so it costs a point.
        LosePoint();
        Assert.Equal(1, Scene.EnemyScore);
        Assert.True(host.WaitUntil(() => Core.MissHitInfoText.text == "missed!"));
        Tap();
        Assert.True(host.WaitUntil(() => Core.IsAbleToHitBack));
        Assert.Equal(1, Scene.EnemyScore);
        // The ternary turns "missed! is still visible" into a string, so this fails if the miss
        // text is still showing after the replay.
        Assert.Equal(string.Empty, Core.MissHitInfoText.text == "missed!" && Core.MissHitInfoText.color.a > 0 ? "shown" : string.Empty);
    }

    [Fact]
    public void AWonMatchSavesTheNextStageAndTheLadderShowsTheNextRival()
    {
        host = TestGame.StartAt(1);
        // Three won points win the match at stage 1.
        while (Scene.PlayerScore < 3)
        {
            Return();
        }
        // Waits for the stage order to reach 2 before checking the reset enemy score, the disk
        // copy and the ladder's next rival.
        Assert.True(host.WaitUntil(() => TestGame.Save.OutterStageOrder == 2));
        Assert.Equal(0, Scene.EnemyScore);
        Assert.Equal(2, TestGame.Save.OutterStageOrder);
        Assert.Equal(2, TestGame.OnDisk<GameDb>().OutterStageOrder);
        Assert.True(host.WaitUntil(() => Scene.Bridge.CurNameText.text == "Max" && Scene.Bridge.TitleText.text == "NEXT CHALLENGER"));
        Assert.Equal("#8", Core.ManBNameTextLine1.text);
    }

    [Fact]
    public void TournamentPointsPlayTheTournamentsLevels()
    {
        // Marks the rival mode complete and enters tournament stage 1 while the rival stage is 9,
        // so the two sets of rows can be told apart by their interval.
        host = TestGame.StartAt(9, db => { db.IsRivalModeComplete = true; db.isTournamentModeEnter = true; db.OGTournamentStageOrder = 1; });
        // LevelDatas rows 55-59 (tournament stage 1) run at 0.0186, rows 45-49 (rival stage 9) at 0.0194.
        Assert.True(host.WaitUntil(() => Core.IsAbleToHitBack));
        Assert.Equal(0.0186f, Scene.RivalModeModel.middleFrameInterval);
        while (Scene.PlayerScore < 1)
        {
            Return();
        }
        // After the won point the round count returns to 0 and the interval still matches the
        // tournament rows.
        Assert.True(host.WaitUntil(() => Scene.RoundCount == 0));
        Assert.Equal(0.0186f, Scene.RivalModeModel.middleFrameInterval);
    }

    [Fact]
    public void ALostMatchRevivedByAVideoGivesThePointBack()
    {
        LoseAMatchToTheRevive();
        host.Do("call Revive.OnWatchVideoUp");
        // The video takes back the point that lost the match, from 3 to 2, and play resumes.
        Assert.True(host.WaitUntil(() => Scene.EnemyScore == 2));
        Assert.True(host.WaitUntil(() => Core.IsAbleToHitBack));
        Assert.Equal(1, TestGame.Save.NumOfReviveWatch);
    }

    [Theory]
    [InlineData("early", "Hit too early!")]
    [InlineData("late", "Hit too late!")]
    [InlineData("wrong", "Wrong side!")]
    public void AMissedSwingLosesThePointAndNamesTheMiss(string swing, string missText)
    {
        host = TestGame.StartAt(1);
        if (swing == "early")
        {
            // For an early swing the test waits until the ball trail sits under FirstBallTrail
            // Image, then swings left.
            Assert.True(host.WaitUntil(() => Core.BallTrailImageTmp.transform.parent.name == "FirstBallTrail Image"));
            host.Do("call RivalModeScene.GoLeft");
        }
        else if (swing == "late")
        {
            // For a late swing it waits for the core's Lose state before swinging.
            Assert.True(host.WaitUntil(() => Core.SequenceState == Core.SequenceStates.Lose));
            host.Do("call RivalModeScene.GoLeft");
        }
        else
        {
            host.Swing("RivalModeScene", Core, true);
        }
        Assert.True(host.WaitUntil(() => Core.MissHitInfoText.text == missText));
        Assert.Equal(1, Scene.EnemyScore);
    }

    [Fact]
    public void TheSpeedBiasDropsAfterAWonPointAndRisesAfterALostOne()
    {
        // Starts at stage 1 with the save's UserLevelType set to 2.
        host = TestGame.StartAt(1, db => db.UserLevelType = 2);
        while (Scene.PlayerScore < 1)
        {
            Return();
        }
        // After a won point the pivot is 1, and the next return leaves UserBiasPercentage under
        // 0.5.
        Assert.Equal(1f, TestGame.Save.BiasPercentagePivot);
        Return();
        float afterWin = TestGame.Save.UserBiasPercentage;
        Assert.True(afterWin < 0.5f);

        LosePoint();
        Tap();
        Return();
        // After a lost point that is replayed and returned, the pivot is 0 and the bias is above
        // the value recorded after the win.
        Assert.Equal(0f, TestGame.Save.BiasPercentagePivot);
        Assert.True(TestGame.Save.UserBiasPercentage > afterWin);
    }

    [Theory]
    [InlineData(0, "Win 3 balls to win the game.")]
    [InlineData(5, "For subsequent levels,\nWin 5 balls to win the game.")]
    [InlineData(3, null)]
    public void TheRulePopUpShowsAtStagesZeroAndFiveUntilItsOKIsTapped(int stage, string ruleText)
    {
        // Both shown flags are cleared so the pop-up can appear at whichever stage has one.
        host = TestGame.StartAt(stage, db => { db.isWin3BallToPassShow = false; db.isWin5BallToPassShow = false; });
        host.Do("wait 3");
        RivalModeRule[] rules = Scene.GetComponentsInChildren<RivalModeRule>();
        if (ruleText == null)
        {
            Assert.Empty(rules);
            Assert.True(host.WaitUntil(() => Core.IsAbleToHitBack));
            return;
        }
        Assert.Equal(ruleText, Assert.Single(rules).RuleText.text);
        // While the pop-up is open the rally does not start within 3 seconds; OK sets the flag for
        // the stage and lets it start.
        Assert.False(host.WaitUntil(() => Core.IsAbleToHitBack, 3f));
        host.Do("call RivalModeRule.OnOKBtnClick");
        Assert.True(stage == 0 ? TestGame.Save.isWin3BallToPassShow : TestGame.Save.isWin5BallToPassShow);
        Assert.True(host.WaitUntil(() => Core.IsAbleToHitBack));
    }

    [Fact]
    public void NoThanksOnTheReviveShowsTheLadderScrolledLadderGoesBackAndRetryReplaysTheMatch()
    {
        LoseAMatchToTheRevive();
        host.Do("call Revive.OnNoThanksClick");
        // Waits until the ladder is up, with its retry button active and its text enabled, and its
        // word is no longer DEFEATED.
        Assert.True(host.WaitUntil(() => Scene.Bridge.RetryBtnImage.GetComponentInChildren<UnityEngine.UI.Text>().enabled && Scene.Bridge.RetryBtnImage.gameObject.activeInHierarchy && Scene.Bridge.WordText.text != "DEFEATED"));
        Assert.Equal(1, TestGame.Save.NumOfReviveClose);
        string current = Scene.Bridge.CurNameText.text;
        // Scrolling by 3 marks the scroll as the user's in the save and moves the centred name
        // away from the current rival.
        host.Do("call RivalModeBridge.Scroll 3");
        Assert.True(TestGame.Save.IsBridgeScrolledByUser);
        Assert.Equal(3, Scene.Bridge.ScrollCenterDiff);
        Assert.NotEqual(current, Scene.Bridge.CurNameText.text);
        // Retry scrolls back to the same rival and restarts the match at 0 without changing the
        // stage.
        host.Do("tap RETRY");
        Assert.True(host.WaitUntil(() => Scene.Bridge.ScrollCenterDiff == 0 && Scene.Bridge.CurNameText.text == current));
        Assert.True(host.WaitUntil(() => Scene.EnemyScore == 0 && Core.IsAbleToHitBack));
        Assert.Equal(1, TestGame.Save.OutterStageOrder);
    }
}
