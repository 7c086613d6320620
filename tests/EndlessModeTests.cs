using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessModeTests
{
    static GameMgr Mgr
    {
        get { return Singleton<GameMgr>.Instance; }
    }

    /// <summary>
    /// Swings as a player would: polls in small waits and, while Core's hit window is open, goes to
    /// the side the ball comes to. Returns when the ball has been sent back this many times.
    /// </summary>
    static void Return(Host host, string sceneType, Core core, int returns)
    {
        Core.SequenceStates last = core.SequenceState;
        for (int i = 0; i < 2000 && returns > 0; i++)
        {
            host.Do("wait 0.05");
            if (core.SequenceState == Core.SequenceStates.To && last != Core.SequenceStates.To)
            {
                returns--;
            }
            last = core.SequenceState;
            if (returns > 0 && core.IsAbleToHitBack && !core.IsInSwingColddown)
            {
                host.Do("call " + sceneType + (core.ManAHitPos == "A1" ? ".GoLeft" : ".GoRight"));
            }
        }
        Assert.Equal(0, returns);
    }

    /// <summary>
    /// Lets the ball pass and waits for the result page.
    /// </summary>
    static void MissUntilResult(Host host, ResultPageBase page)
    {
        for (int i = 0; i < 60 && !(page.gameObject.activeSelf && page.ScoreText.text != string.Empty); i++)
        {
            host.Do("wait 0.5");
        }
        Assert.True(page.gameObject.activeSelf);
    }

    static GameDb SavedOnDisk()
    {
        string path = Path.Combine(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"), "GameDb.json");
        return JsonUtility.FromJson<GameDb>(File.ReadAllText(path));
    }

    static void AssertPage(ResultPageBase page, string score, string best, ScoreClassInterval grade)
    {
        Assert.Equal(new[] { score, best, grade.className, grade.talkWord },
            new[] { page.ScoreText.text, page.BestScoreText.text, page.ClassText.text, page.TalkWordText.text });
    }

    [Fact]
    public void EyesightRunScoresThenAMissShowsTheResultAndSavesTheBest()
    {
        Host host = TestGame.Start();
        host.Do("call GameMgr.ShowScene EyesightModeScene");
        EyesightModeScene scene = Mgr.EyesightModeScene;
        Assert.Equal(0, scene.RoundCount);
        Return(host, "EyesightModeScene", scene.BTCore, 4);
        MissUntilResult(host, scene.ResultPage);

        int score = scene.PlayerScore;
        Assert.True(score >= 3);
        AssertPage(scene.ResultPage, score.ToString(), score.ToString(), scene.GetScoreClass(score));
        EndlessModeData saved = SavedOnDisk().EyesightData;
        Assert.Equal((true, score, scene.GetScoreClass(score).className, scene.GetScoreClass(score).badgeColor, 1),
            (saved.HasPlay, (int)saved.BestScore, saved.ScoreClass, saved.BadgeColor, saved.RetryCount));
    }

    [Fact]
    public void ConcentrateRunTimesTheRallyAndSavesTheBestTime()
    {
        Host host = TestGame.Start();
        host.Do("call GameMgr.ShowScene ConcentrateModeScene");
        ConcentrateModeScene scene = Mgr.ConcentrateModeScene;
        Return(host, "ConcentrateModeScene", scene.BTCore, 3);
        MissUntilResult(host, scene.ResultPage);

        float time = scene.ConcentrateTime;
        Assert.True(time > 2f);
        string shown = string.Format("{0:F1}", time).Replace(".", "'");
        AssertPage(scene.ResultPage, shown, shown, scene.GetScoreClass(time));
        EndlessModeData saved = SavedOnDisk().ConcentrateData;
        Assert.Equal((true, time, scene.GetScoreClass(time).className, 1), (saved.HasPlay, saved.BestScore, saved.ScoreClass, saved.RetryCount));
    }

    [Fact]
    public void InvertRunFlipsTheScorePadsAndTurnsThemBlackOnAMiss()
    {
        Host host = TestGame.Start();
        host.Do("call GameMgr.ShowScene InvertModeScene");
        InvertModeScene scene = Mgr.InvertModeScene;
        Return(host, "InvertModeScene", scene.BTCore, 3);
        Assert.Equal("3", scene.ScorePad_one.DigitText.text);
        Assert.Equal("0", scene.ScorePad_ten.DigitText.text);
        Assert.NotEqual(Color.white, scene.ScorePad_one.PadImage.color);
        MissUntilResult(host, scene.ResultPage);

        Assert.Equal(Color.white, scene.ScorePad_one.PadImage.color);
        Assert.Equal(Color.white, scene.ScorePad_ten.PadImage.color);
        AssertPage(scene.ResultPage, "3", "3", scene.GetScoreClass(3));
        EndlessModeData saved = SavedOnDisk().InvertData;
        Assert.Equal((true, 3f, "D", 1), (saved.HasPlay, saved.BestScore, saved.ScoreClass, saved.RetryCount));

        host.Do("call InvertModeScene.OnRetryBtnCLick");
        Assert.Equal(new[] { "0", "0" }, new[] { scene.ScorePad_one.DigitText.text, scene.ScorePad_ten.DigitText.text });
        Assert.NotEqual(Color.white, scene.ScorePad_one.PadImage.color);
    }

    [Fact]
    public void RetryPauseBackKeyHomeAndTheModeListSwitchModes()
    {
        Host host = TestGame.Start();
        host.Do("call GameMgr.ShowScene EyesightModeScene");
        EyesightModeScene eyesight = Mgr.EyesightModeScene;
        MissUntilResult(host, eyesight.ResultPage);

        host.Do("call EyesightModeScene.OnRetryBtnCLick");
        Assert.False(eyesight.ResultPage.gameObject.activeSelf);
        Assert.Equal("1", eyesight.ScoreText.text);
        host.Do("wait 4");
        host.Do("key escape");
        Assert.True(eyesight.BTCore.IsGamePause);
        Assert.True(eyesight.PauseGroup.activeSelf);
        host.Do("wait 1");
        host.Do("call EyesightModeScene.OnResumeBtnClick");
        Assert.False(eyesight.BTCore.IsGamePause);
        Return(host, "EyesightModeScene", eyesight.BTCore, 1);
        MissUntilResult(host, eyesight.ResultPage);
        Assert.Equal(2, TestGame.Save.EyesightData.RetryCount);

        host.Do("call EyesightModeScene.OnModeChangeBtnClick");
        host.Do("tap Concentrate");
        Assert.Same(Mgr.ConcentrateModeScene, Mgr.CurScene);
        Assert.False(eyesight.gameObject.activeSelf);
        Assert.True(Mgr.ConcentrateModeScene.gameObject.activeSelf);
        MissUntilResult(host, Mgr.ConcentrateModeScene.ResultPage);

        host.Do("key escape");
        Assert.Null(Mgr.CurScene);
        Assert.False(Mgr.ConcentrateModeScene.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(5f, "B", 5f, "B")]
    [InlineData(0f, "", 1f, "D")]
    public void BestScoreChangesOnlyForAHigherScore(float best, string grade, float bestAfter, string gradeAfter)
    {
        Host host = TestGame.Start(db => db.EyesightData = new EndlessModeData { HasPlay = true, BestScore = best, ScoreClass = grade });
        host.Do("call GameMgr.ShowScene EyesightModeScene");
        MissUntilResult(host, Mgr.EyesightModeScene.ResultPage);

        Assert.Equal("1", Mgr.EyesightModeScene.ResultPage.ScoreText.text);
        Assert.Equal(bestAfter.ToString(), Mgr.EyesightModeScene.ResultPage.BestScoreText.text);
        EndlessModeData saved = SavedOnDisk().EyesightData;
        Assert.Equal((bestAfter, gradeAfter), (saved.BestScore, saved.ScoreClass));
    }

    [Fact]
    public void ClassComesFromTheScenesTableByScore()
    {
        TestGame.Start();
        Func<float, string> eyesight = s => Mgr.EyesightModeScene.GetScoreClass(s).className;
        Func<float, string> concentrate = s => Mgr.ConcentrateModeScene.GetScoreClass(s).className;
        Func<float, string> invert = s => Mgr.InvertModeScene.GetScoreClass(s).className;
        Assert.Equal("D C C B A S S", string.Join(" ", new[] { 2f, 3f, 4f, 5f, 7f, 13f, 500f }.Select(eyesight)));
        Assert.Equal("D C B A S", string.Join(" ", new[] { 2.9f, 3f, 8f, 15f, 28f }.Select(concentrate)));
        Assert.Equal("D C B A S", string.Join(" ", new[] { 4f, 5f, 8f, 13f, 20f }.Select(invert)));
        Assert.Equal("You are top 1%!", Mgr.EyesightModeScene.GetScoreClass(13).talkWord);
    }

    [Fact]
    public void RalliesSpeedUpWithTheScore()
    {
        TestGame.Start();
        EyesightModeScene scene = Mgr.EyesightModeScene;
        float[] middle = new float[4];
        for (int score = 1; score <= 4; score++)
        {
            scene.PlayerScore = score;
            scene.SetUserSpeedByBiasPercentage();
            middle[score - 1] = scene.MiddleFrameInterval;
        }
        Assert.True(middle[0] > middle[1] && middle[1] > middle[2] && middle[2] > middle[3]);
    }

    [Fact]
    public void EndlessInterstitialShowsOnTheFourthAttemptOnly()
    {
        Host host = TestGame.Start(db => { db.OutterStageOrder = 1; db.LastInterstitialShowTimeInSeconds = -600; });
        host.Do("call GameMgr.ShowScene InvertModeScene");
        Mgr.numOfAttempt_endless = 3;
        MissUntilResult(host, Mgr.InvertModeScene.ResultPage);
        Assert.Equal((4, 1), (Mgr.numOfAttempt_endless, TestGame.Save.NumOfInterstitialShow));

        host.Do("wait 1");
        host.Do("call InvertModeScene.OnRetryBtnCLick");
        MissUntilResult(host, Mgr.InvertModeScene.ResultPage);
        Assert.Equal((5, 1), (Mgr.numOfAttempt_endless, TestGame.Save.NumOfInterstitialShow));
    }
}
