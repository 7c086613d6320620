/*
 * Exercises the game's three endless modes end to end: each test boots a game through
 * TestGame.Start, optionally editing its GameDb first, opens a mode scene with a host command,
 * returns balls through the host, lets one pass and then checks the scene's fields, the result
 * page's texts and the GameDb read back from disk. The host field holds the Host of the latest
 * start, so a test that opens a second scene carries on in that new game. The last three tests
 * only start the game and query the mode scenes held by GameMgr, without opening any.
 */
using System;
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
    /// Set by Open; Return, MissUntilResult and each host.Do in the tests act on this game, so Open
    /// has to run before any of them.
    /// </summary>
    Host host;

    /// <summary>
    /// Starts the game (from this save) and opens the endless mode's scene, as the home buttons do.
    /// </summary>
    T Open<T>(Action<GameDb> prepareSave = null) where T : BaseScene
    {
        // A test passes prepareSave to set fields of the save, such as OutterStageOrder, before
        // the scene is opened.
        host = TestGame.Start(prepareSave);
        // The scene is opened by its type's name, e.g. "call GameMgr.ShowScene InvertModeScene";
        // the cast gives null if no scene is current and throws if another scene type is.
        host.Do("call GameMgr.ShowScene " + typeof(T).Name);
        return (T)Mgr.CurScene;
    }

    void Return(Core core, int balls)
    {
        // Each ball is returned under the current scene's type name, so one helper serves every
        // mode; a count of 0 returns none.
        for (int cnt = 0; cnt < balls; cnt++)
        {
            host.ReturnBall(Mgr.CurScene.GetType().Name, core);
        }
    }

    /// <summary>
    /// Lets the ball pass and waits for the result page.
    /// </summary>
    void MissUntilResult(ResultPageBase page)
    {
        // Waits, with a limit of 30f, for the page to be active and its score text non-empty; the
        // text check keeps an active page whose score is not yet written from passing.
        Assert.True(host.WaitUntil(() => page.gameObject.activeSelf && page.ScoreText.text != string.Empty, 30f));
    }

    static void AssertPage(ResultPageBase page, string score, string best, ScoreClassInterval grade)
    {
        // Compares the four texts as one array in the order score, best, class name, talk word, so
        // a failure reports all of them together.
        Assert.Equal(new[] { score, best, grade.className, grade.talkWord },
            new[] { page.ScoreText.text, page.BestScoreText.text, page.ClassText.text, page.TalkWordText.text });
    }

    [Fact]
    public void EyesightRunScoresThenAMissShowsTheResultAndSavesTheBest()
    {
        EyesightModeScene scene = Open<EyesightModeScene>();
        // Four returns and then a miss; only a score of at least 3 is required, not an exact one.
        Return(scene.BTCore, 4);
        MissUntilResult(scene.ResultPage);

        int score = scene.PlayerScore;
        Assert.True(score >= 3);
        // On this first run the best score equals the run's score, so both texts are that number.
        AssertPage(scene.ResultPage, score.ToString(), score.ToString(), scene.GetScoreClass(score));
        EndlessModeData saved = TestGame.OnDisk<GameDb>().EyesightData;
        // Expected save: played, best equal to the score (BestScore is cast to int here), the
        // score's class and badge colour, and RetryCount 1 for this first run.
        Assert.Equal((true, score, scene.GetScoreClass(score).className, scene.GetScoreClass(score).badgeColor, 1),
            (saved.HasPlay, (int)saved.BestScore, saved.ScoreClass, saved.BadgeColor, saved.RetryCount));
    }

    [Fact]
    public void ConcentrateRunTimesTheRallyAndSavesTheBestTime()
    {
        ConcentrateModeScene scene = Open<ConcentrateModeScene>();
        Return(scene.BTCore, 3);
        MissUntilResult(scene.ResultPage);

        float time = scene.ConcentrateTime;
        Assert.True(time > 2f);
        // The page writes the time with one decimal and an apostrophe for the point: 3.46 gives
        // "3.5" and then "3'5".
        string shown = string.Format("{0:F1}", time).Replace(".", "'");
        AssertPage(scene.ResultPage, shown, shown, scene.GetScoreClass(time));
        EndlessModeData saved = TestGame.OnDisk<GameDb>().ConcentrateData;
        // BestScore is compared with the exact float the scene timed, not with the rounded text.
        Assert.Equal((true, time, scene.GetScoreClass(time).className, 1), (saved.HasPlay, saved.BestScore, saved.ScoreClass, saved.RetryCount));
    }

    [Fact]
    public void InvertRunFlipsTheScorePadsAndTurnsThemBlackOnAMiss()
    {
        InvertModeScene scene = Open<InvertModeScene>();
        Return(scene.BTCore, 5);
        // After five returns the ones pad reads "5", the tens pad "0", and the ones pad is
        // coloured other than white while the run lasts.
        Assert.Equal("5", scene.ScorePad_one.DigitText.text);
        Assert.Equal("0", scene.ScorePad_ten.DigitText.text);
        Assert.NotEqual(Color.white, scene.ScorePad_one.PadImage.color);
        MissUntilResult(scene.ResultPage);

        // After the miss both pads are white.
        Assert.Equal(Color.white, scene.ScorePad_one.PadImage.color);
        Assert.Equal(Color.white, scene.ScorePad_ten.PadImage.color);
        AssertPage(scene.ResultPage, "5", "5", scene.GetScoreClass(5));
        EndlessModeData saved = TestGame.OnDisk<GameDb>().InvertData;
        // A score of 5 falls in invert's "C" class, as ClassComesFromTheScenesTableByScore checks
        // (4 gives D, 5 gives C).
        Assert.Equal((true, 5f, "C", 1), (saved.HasPlay, saved.BestScore, saved.ScoreClass, saved.RetryCount));
        // A loss above score 4 counts in stage 0's last retry slot, not in stage 1's.
        Assert.Equal(4, Array.IndexOf(TestGame.OnDisk<GameDb>().StageRetryCount, 1));

        // Retry resets both pads to "0" and gives the ones pad its non-white colour back.
        host.Do("call InvertModeScene.OnRetryBtnCLick");
        Assert.Equal(new[] { "0", "0" }, new[] { scene.ScorePad_one.DigitText.text, scene.ScorePad_ten.DigitText.text });
        Assert.NotEqual(Color.white, scene.ScorePad_one.PadImage.color);
    }

    [Fact]
    public void ATapOnTheCourtAfterAMissStartsANewRunFromTheFirstScore()
    {
        EyesightModeScene eyesight = Open<EyesightModeScene>();
        Return(eyesight.BTCore, 2);
        // After two returns the next ball passes; the tap waits until BTCore.ManAWinLoseImage is
        // enabled.
        Assert.True(host.WaitUntil(() => eyesight.BTCore.ManAWinLoseImage.enabled));
        host.Do("call EyesightModeScene.OnTouchPanelClick");
        // The tap starts a new run at score 1, shown as "1", with the background colour FFCB39,
        // and hides TouchBlockPanel.
        Assert.Equal((1, "1", OGGameUtil.HexToColor("FFCB39")), (eyesight.PlayerScore, eyesight.ScoreText.text, eyesight.BgImage.color));
        Assert.False(eyesight.TouchBlockPanel.gameObject.activeSelf);
        Return(eyesight.BTCore, 2);
        MissUntilResult(eyesight.ResultPage);
        Assert.Equal("2", eyesight.ResultPage.ScoreText.text);

        // Opening a second mode starts a fresh game and replaces host; invert marks the miss by
        // showing TouchBlockPanel instead.
        InvertModeScene invert = Open<InvertModeScene>();
        Return(invert.BTCore, 2);
        Assert.True(host.WaitUntil(() => invert.TouchBlockPanel.gameObject.activeSelf));
        host.Do("call InvertModeScene.OnTouchPanelClick");
        // Invert's tap resets both pads to "0" rather than to a first score.
        Assert.Equal(new[] { "0", "0" }, new[] { invert.ScorePad_one.DigitText.text, invert.ScorePad_ten.DigitText.text });
        Assert.False(invert.TouchBlockPanel.gameObject.activeSelf);
        Return(invert.BTCore, 1);
        MissUntilResult(invert.ResultPage);
        Assert.Equal("1", invert.ResultPage.ScoreText.text);
    }

    [Fact]
    public void ASwingFromA3AfterTheBallHasPassedIsTooLate()
    {
        // From stage 2 on, a rival at B2 sends one ball in three to A3.
        InvertModeScene scene = Open<InvertModeScene>(db => db.OutterStageOrder = 2);
        Core core = scene.BTCore;
        // The loop runs at least once and stops as soon as ManAHitPos is "A3"; the assert inside
        // caps it at 30 balls, and each ball waits for IsAbleToHitBack before the position is
        // read.
        for (int balls = 0; balls == 0 || core.ManAHitPos != "A3"; balls++)
        {
            Assert.True(balls < 30);
            host.ReturnBall("InvertModeScene", core);
            Assert.True(host.WaitUntil(() => core.IsAbleToHitBack));
        }
        // No swing is made at the A3 ball, so the rally reaches the Lose state.
        Assert.True(host.WaitUntil(() => core.SequenceState == Core.SequenceStates.Lose));
        // A swing right made only after Lose, with 0.1 then let pass, is recorded as TooLate.
        host.Do("call InvertModeScene.GoRight");
        host.Do("wait 0.1");
        Assert.Equal(Core.MissHitState.TooLate, core.MissHitInfo);
    }

    [Fact]
    public void RetryPauseBackKeyHomeAndTheModeListSwitchModes()
    {
        EyesightModeScene eyesight = Open<EyesightModeScene>();
        // No returns at all: the first ball is missed.
        MissUntilResult(eyesight.ResultPage);

        host.Do("call EyesightModeScene.OnRetryBtnCLick");
        Assert.False(eyesight.ResultPage.gameObject.activeSelf);
        // A retry starts over at score 1.
        Assert.Equal("1", eyesight.ScoreText.text);
        host.Do("wait 4");
        // Escape pauses the game and shows PauseGroup; the resume button clears the pause.
        host.Do("key escape");
        Assert.True(eyesight.BTCore.IsGamePause);
        Assert.True(eyesight.PauseGroup.activeSelf);
        host.Do("wait 1");
        host.Do("call EyesightModeScene.OnResumeBtnClick");
        Assert.False(eyesight.BTCore.IsGamePause);
        Return(eyesight.BTCore, 1);
        MissUntilResult(eyesight.ResultPage);
        // Two runs have ended, the first and the retried one, so RetryCount is 2; this reads the
        // in-memory save, not the file.
        Assert.Equal(2, TestGame.Save.EyesightData.RetryCount);

        host.Do("call EyesightModeScene.OnModeChangeBtnClick");
        // The mode list is opened from the result page and "Concentrate" tapped, which makes the
        // concentrate scene current and hides the eyesight one.
        host.Do("tap Concentrate");
        Assert.Same(Mgr.ConcentrateModeScene, Mgr.CurScene);
        Assert.False(eyesight.gameObject.activeSelf);
        Assert.True(Mgr.ConcentrateModeScene.gameObject.activeSelf);
        MissUntilResult(Mgr.ConcentrateModeScene.ResultPage);

        host.Do("call ConcentrateModeScene.OnModeChangeBtnClick");
        // Escape with the mode list open leaves no current scene and hides both the list and the
        // concentrate scene.
        host.Do("key escape");
        Assert.Null(Mgr.CurScene);
        Assert.False(Mgr.EndlessModeListGroup.activeSelf);
        Assert.False(Mgr.ConcentrateModeScene.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(5f, "B", 5f, "B")]
    [InlineData(0f, "", 1f, "D")]
    public void BestScoreChangesOnlyForAHigherScore(float best, string grade, float bestAfter, string gradeAfter)
    {
        // Both cases score 1 with one missed ball: a saved best of 5 with class B stays, while a
        // best of 0 with no class becomes 1 with class D.
        ResultPageBase page = Open<EyesightModeScene>(db => db.EyesightData = new EndlessModeData { HasPlay = true, BestScore = best, ScoreClass = grade }).ResultPage;
        MissUntilResult(page);

        Assert.Equal("1", page.ScoreText.text);
        // The best text is the float's ToString, so 5f is expected as "5".
        Assert.Equal(bestAfter.ToString(), page.BestScoreText.text);
        EndlessModeData saved = TestGame.OnDisk<GameDb>().EyesightData;
        Assert.Equal((bestAfter, gradeAfter), (saved.BestScore, saved.ScoreClass));
    }

    [Fact]
    public void ClassComesFromTheScenesTableByScore()
    {
        TestGame.Start();
        Func<float, string> eyesight = s => Mgr.EyesightModeScene.GetScoreClass(s).className;
        Func<float, string> concentrate = s => Mgr.ConcentrateModeScene.GetScoreClass(s).className;
        Func<float, string> invert = s => Mgr.InvertModeScene.GetScoreClass(s).className;
        // Read from these lists, eyesight gives D at 2, C at 3 and 4, B at 5, A at 7 and S at 13
        // and above; concentrate turns from D to C between 2.9 and 3.
        Assert.Equal("D C C B A S S", string.Join(" ", new[] { 2f, 3f, 4f, 5f, 7f, 13f, 500f }.Select(eyesight)));
        Assert.Equal("D C B A S", string.Join(" ", new[] { 2.9f, 3f, 8f, 15f, 28f }.Select(concentrate)));
        Assert.Equal("D C B A S", string.Join(" ", new[] { 4f, 5f, 8f, 13f, 20f }.Select(invert)));
        // GetScoreClass returns the talk word together with the class, here for eyesight's S at
        // 13.
        Assert.Equal("You are top 1%!", Mgr.EyesightModeScene.GetScoreClass(13).talkWord);
    }

    [Fact]
    public void RalliesSpeedUpWithTheScore()
    {
        TestGame.Start();
        EyesightModeScene scene = Mgr.EyesightModeScene;
        // PlayerScore is set directly on the scene, which is never opened, and the speed
        // recomputed for each score from 1 to 4.
        float[] middle = new float[4];
        for (int score = 1; score <= 4; score++)
        {
            scene.PlayerScore = score;
            scene.SetUserSpeedByBiasPercentage();
            middle[score - 1] = scene.MiddleFrameInterval;
        }
        // Each higher score has to give a strictly shorter MiddleFrameInterval.
        Assert.True(middle[0] > middle[1] && middle[1] > middle[2] && middle[2] > middle[3]);
    }

    [Fact]
    public void EndlessInterstitialShowsOnTheFourthAttemptOnly()
    {
        // The save is edited before boot and the endless attempt counter set to 3, so the miss
        // below makes it 4.
        ResultPageBase page = Open<InvertModeScene>(db => { db.OutterStageOrder = 1; db.LastInterstitialShowTimeInSeconds = -600; }).ResultPage;
        Mgr.numOfAttempt_endless = 3;
        MissUntilResult(page);
        // The fourth attempt raises NumOfInterstitialShow to 1.
        Assert.Equal((4, 1), (Mgr.numOfAttempt_endless, TestGame.Save.NumOfInterstitialShow));

        host.Do("wait 1");
        host.Do("call InvertModeScene.OnRetryBtnCLick");
        MissUntilResult(page);
        // The fifth attempt, after a retry, leaves it at 1.
        Assert.Equal((5, 1), (Mgr.numOfAttempt_endless, TestGame.Save.NumOfInterstitialShow));
    }
}
