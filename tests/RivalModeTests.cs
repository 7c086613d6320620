using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rival mode played through the host: tutorial, rallies, the ladder and the revive. The hit
/// window is found by polling Core's IsAbleToHitBack in small waits, as a player watches the ball.
/// </summary>
public class RivalModeTests
{
    Host host;

    static RivalModeScene Scene
    {
        get { return Singleton<GameMgr>.Instance.RivalModeScene; }
    }

    static Core Core
    {
        get { return Scene.BTCore; }
    }

    void Start(int stage)
    {
        host = TestGame.Start(db => { db.isTutorialPass = true; db.isWin3BallToPassShow = true; db.isWin5BallToPassShow = true; db.OutterStageOrder = stage; });
    }

    bool WaitUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            if (condition()) return true;
            host.Do("wait 0.05");
        }
        return condition();
    }

    void Swing(bool rightSide)
    {
        host.Do(rightSide ? "call RivalModeScene.GoLeft" : "call RivalModeScene.GoRight");
    }

    /// <summary>
    /// Waits for the hit window and swings toward the ball (or away from it).
    /// </summary>
    void Hit(bool wrongSide = false)
    {
        Assert.True(WaitUntil(() => Core.IsAbleToHitBack && !Core.IsInSwingColddown));
        Swing((Core.ManAHitPos == "A1") != wrongSide);
    }

    /// <summary>
    /// Returns the ball and waits until it comes back or the rival misses it.
    /// </summary>
    void Return()
    {
        Hit();
        Assert.True(WaitUntil(() => Core.SequenceState == Core.SequenceStates.To, 1f));
        Assert.True(WaitUntil(() => Core.SequenceState != Core.SequenceStates.To, 2f));
    }

    /// <summary>
    /// Loses the point under way by not swinging, then taps to replay it when the match goes on.
    /// </summary>
    void LosePoint()
    {
        int enemy = Scene.EnemyScore;
        Assert.True(WaitUntil(() => Scene.EnemyScore > enemy));
    }

    void Tap()
    {
        Assert.True(WaitUntil(() => Core.MissHitInfoText.text != string.Empty && Core.MissHitInfoText.color.a > 0.5f));
        host.Do("call RivalModeScene.OnTouchPanelClick");
    }

    [Fact]
    public void NewSavePlaysTheTutorialThenTheRealMatchAndRecordsThePass()
    {
        host = TestGame.Start();
        Assert.False(TestGame.Save.isTutorialPass);
        Assert.True(WaitUntil(() => Scene.GetComponentsInChildren<RivalModeTutorial>().Length == 1));
        for (int cnt = 0; cnt < 5; cnt++)
        {
            Return();
        }
        Assert.True(WaitUntil(() => Scene.GetComponentsInChildren<RivalModeRule>().Length == 1));
        Assert.Empty(Scene.GetComponentsInChildren<RivalModeTutorial>());
        Assert.True(TestGame.Save.isTutorialPass);
        Assert.True(JsonUtility.FromJson<GameDb>(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "GameDb.json"))).isTutorialPass);
        Assert.Equal("Tommy", Core.ManBNameTextLine2.text);
    }

    [Fact]
    public void ASwingInTheWindowReturnsTheBallAndNoSwingLosesThePointUntilATapReplaysIt()
    {
        Start(1);
        Hit();
        Assert.True(WaitUntil(() => Core.SequenceState == Core.SequenceStates.To, 1f));
        Assert.Equal(0, Scene.EnemyScore);

        LosePoint();
        Assert.Equal(1, Scene.EnemyScore);
        Assert.True(WaitUntil(() => Core.MissHitInfoText.text == "missed!"));
        Tap();
        Assert.True(WaitUntil(() => Core.IsAbleToHitBack));
        Assert.Equal(1, Scene.EnemyScore);
        Assert.Equal(string.Empty, Core.MissHitInfoText.text == "missed!" && Core.MissHitInfoText.color.a > 0 ? "shown" : string.Empty);
    }

    [Fact]
    public void AWonMatchSavesTheNextStageAndTheLadderShowsTheNextRival()
    {
        Start(1);
        while (Scene.PlayerScore < 3)
        {
            Return();
        }
        Assert.True(WaitUntil(() => TestGame.Save.OutterStageOrder == 2));
        Assert.Equal(0, Scene.EnemyScore);
        Assert.Equal(2, TestGame.Save.OutterStageOrder);
        Assert.Equal(2, JsonUtility.FromJson<GameDb>(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "GameDb.json"))).OutterStageOrder);
        Assert.True(WaitUntil(() => Scene.Bridge.CurNameText.text == "Max" && Scene.Bridge.TitleText.text == "NEXT CHALLENGER"));
        Assert.Equal("#8", Core.ManBNameTextLine1.text);
    }

    [Fact]
    public void ALostMatchRevivedByAVideoGivesThePointBack()
    {
        Start(1);
        ((OGAd)TechMgr.Ad).LoadVideo();
        while (Scene.PlayerScore < 2)
        {
            Return();
        }
        for (int cnt = 0; cnt < 3; cnt++)
        {
            if (cnt > 0) Tap();
            LosePoint();
        }
        Assert.True(WaitUntil(() => Scene.Revive.CountDownText.text == "9"));
        host.Do("call Revive.OnWatchVideoUp");
        Assert.True(WaitUntil(() => Scene.EnemyScore == 2));
        Assert.True(WaitUntil(() => Core.IsAbleToHitBack));
        Assert.Equal(1, TestGame.Save.NumOfReviveWatch);
    }

    [Theory]
    [InlineData("early", "Hit too early!")]
    [InlineData("late", "Hit too late!")]
    [InlineData("wrong", "Wrong side!")]
    public void AMissedSwingLosesThePointAndNamesTheMiss(string swing, string missText)
    {
        Start(1);
        if (swing == "early")
        {
            Assert.True(WaitUntil(() => Core.BallTrailImageTmp.transform.parent.name == "FirstBallTrail Image"));
            Swing(true);
        }
        else if (swing == "late")
        {
            Assert.True(WaitUntil(() => Core.SequenceState == Core.SequenceStates.Lose));
            Swing(true);
        }
        else
        {
            Hit(true);
        }
        Assert.True(WaitUntil(() => Core.MissHitInfoText.text == missText));
        Assert.Equal(1, Scene.EnemyScore);
    }

    [Fact]
    public void TheSpeedBiasDropsAfterAWonPointAndRisesAfterALostOne()
    {
        host = TestGame.Start(db => { db.isTutorialPass = true; db.OutterStageOrder = 1; db.UserLevelType = 2; });
        while (Scene.PlayerScore < 1)
        {
            Return();
        }
        Assert.Equal(1f, TestGame.Save.BiasPercentagePivot);
        Return();
        float afterWin = TestGame.Save.UserBiasPercentage;
        Assert.True(afterWin < 0.5f);

        LosePoint();
        Tap();
        Return();
        Assert.Equal(0f, TestGame.Save.BiasPercentagePivot);
        Assert.True(TestGame.Save.UserBiasPercentage > afterWin);
    }

    [Theory]
    [InlineData(0, "Win 3 balls to win the game.")]
    [InlineData(5, "For subsequent levels,\nWin 5 balls to win the game.")]
    [InlineData(3, null)]
    public void TheRulePopUpShowsAtStagesZeroAndFiveUntilItsOKIsTapped(int stage, string ruleText)
    {
        host = TestGame.Start(db => { db.isTutorialPass = true; db.OutterStageOrder = stage; });
        host.Do("wait 3");
        RivalModeRule[] rules = Scene.GetComponentsInChildren<RivalModeRule>();
        if (ruleText == null)
        {
            Assert.Empty(rules);
            Assert.True(WaitUntil(() => Core.IsAbleToHitBack));
            return;
        }
        Assert.Equal(ruleText, Assert.Single(rules).RuleText.text);
        Assert.False(WaitUntil(() => Core.IsAbleToHitBack, 3f));
        host.Do("call RivalModeRule.OnOKBtnClick");
        Assert.True(stage == 0 ? TestGame.Save.isWin3BallToPassShow : TestGame.Save.isWin5BallToPassShow);
        Assert.True(WaitUntil(() => Core.IsAbleToHitBack));
    }

    [Fact]
    public void NoThanksOnTheReviveShowsTheLadderAndRetryReplaysTheMatch()
    {
        Start(1);
        ((OGAd)TechMgr.Ad).LoadVideo();
        while (Scene.PlayerScore < 2)
        {
            Return();
        }
        for (int cnt = 0; cnt < 3; cnt++)
        {
            if (cnt > 0) Tap();
            LosePoint();
        }
        Assert.True(WaitUntil(() => Scene.Revive.CountDownText.text == "9"));
        host.Do("call Revive.OnNoThanksClick");
        Assert.True(WaitUntil(() => Scene.Bridge.RetryBtnImage.GetComponentInChildren<UnityEngine.UI.Text>().enabled && Scene.Bridge.RetryBtnImage.gameObject.activeInHierarchy && Scene.Bridge.WordText.text != "DEFEATED"));
        Assert.Equal(1, TestGame.Save.NumOfReviveClose);
        host.Do("tap RETRY");
        Assert.True(WaitUntil(() => Scene.EnemyScore == 0 && Core.IsAbleToHitBack));
        Assert.Equal(1, TestGame.Save.OutterStageOrder);
    }
}
