/*
 * Plays the endings of matches and the pause flows from prepared saves. Each test starts a Host at
 * a stage, often changing the save first, and most then end the match through EndMatch. After
 * fixed waits the tests check scene objects, the save in memory and on disk, and the lines in
 * TestGame.Output where calls to the native helper, URLs and ad events are recorded. Replies from
 * the native side are fed in as host calls such as OGNativeHelper.OnAlertDismissed. Mgr and Scene
 * look up the GameMgr singleton and its RivalModeScene on each access.
 */
using System;
using Xunit;

/// <summary>
/// Share-GIF and rate-us prompts, the rival and tournament endings, banner and interstitial rules,
/// pause, resume and home, and the back key, played from prepared saves through the host.
/// </summary>
public class RivalPromptTests
{
    static GameMgr Mgr
    {
        get { return Singleton<GameMgr>.Instance; }
    }

    static RivalModeScene Scene
    {
        get { return Mgr.RivalModeScene; }
    }

    /// <summary>
    /// Stops the rally in play and wins or loses the match through the game's own hack buttons.
    /// </summary>
    static void EndMatch(Host host, string outcome)
    {
        // Waits 4 seconds into the stage, stops the core's run, then calls the scene's GameHack_
        // method named by outcome, such as GameHack_Win or GameHack_Lose.
        host.Do("wait 4");
        host.Do("call Core.StopRun");
        host.Do("call RivalModeScene.GameHack_" + outcome);
    }

    [Fact]
    public void ShareGifPromptAfterAWonMatchSharesThroughTheNativeHelperAndCounts()
    {
        Host host = TestGame.StartAt(6);
        EndMatch(host, "Win");
        host.Do("wait 5");
        Assert.True(Scene.ShareGIF.gameObject.activeSelf);
        Assert.StartsWith("Share this funny GIF", Scene.ShareGIF.MessageText.text);
        // After the win at stage 6 the share is counted once, last shown at stage 6, and the GIF
        // index is 2.
        Assert.Equal(new[] { 1, 6, 2 }, new[] { TestGame.Save.NumOfShareShow, TestGame.Save.RivalMode_LastShareShowsUp, TestGame.Save.RivalMode_CurShareGIFIndex });

        // The action button goes out through the native helper, counts a share on disk and marks
        // GIF 1 as shared; the ladder then moves on to stage 7.
        host.Do("call ShareGIF.OnActionBtnClick");
        host.Do("wait 6");
        Assert.Contains("ShareGIFLink(\"" + OGKey.AppStoreTitle + "\", \"https://\")", TestGame.Output);
        Assert.Equal(1, TestGame.OnDisk<GameDb>().NumOfShareShare);
        Assert.True(TestGame.Save.RivalMode_GifShare[1]);
        Assert.False(Scene.ShareGIF.gameObject.activeSelf);
        Assert.Equal(7, TestGame.Save.OutterStageOrder);
    }

    [Theory]
    [InlineData(7, 6, 0, false)]   // shown one stage ago
    [InlineData(5, -1, 0, false)]  // never at stage 5 (the rate-us stage)
    [InlineData(7, 6, 5, true)]    // five lost matches on this stage bring it back
    public void ShareGifPromptFollowsItsStageRules(int stage, int lastShown, int lostMatches, bool shown)
    {
        // Each case sets the stage the prompt was last shown at and the lost matches on this
        // stage; NumOfRateUsShow 1 keeps the rate-us alert from showing, as the rate-us theory
        // below checks.
        Host host = TestGame.StartAt(stage, db =>
        {
            db.RivalMode_LastShareShowsUp = lastShown;
            db.OutterStageRetryCount[stage] = lostMatches;
            db.NumOfRateUsShow = 1;
        });
        EndMatch(host, "Win");
        host.Do("wait 5");
        Assert.Equal(shown, Scene.ShareGIF.gameObject.activeSelf);
        if (shown)
        {
            // Cancel counts a close and still lets the ladder move on to the next stage.
            host.Do("call ShareGIF.OnCancelBtnClick");
            host.Do("wait 6");
            Assert.Equal(1, TestGame.Save.NumOfShareClose);
            Assert.Equal(stage + 1, TestGame.Save.OutterStageOrder);
        }
    }

    [Fact]
    public void RateUsAlertAfterStageFiveAndARateOpensTheStore()
    {
        Host host = TestGame.StartAt(5);
        EndMatch(host, "Win");
        host.Do("wait 7");
        // The alert is recorded while the stage is still 5; the ladder only moves on after the
        // reply.
        Assert.Contains("ShowAlert(\"Love This Game?\", \"Rate us, please?  :)\", \"No, thanks\", \"Rate\", 1)", TestGame.Output);
        Assert.Equal(5, TestGame.Save.OutterStageOrder);

        // The reply 1,1 is handled as Rate: the store URL with the package name, a thank-you alert
        // and a rate count on disk follow.
        host.Do("call OGNativeHelper.OnAlertDismissed 1,1");
        host.Do("wait 1");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + OGKey.AndroidPackageName + "\n", TestGame.Output);
        Assert.Contains("ShowAlert(\"Greatly Appreciated!\"", TestGame.Output);
        Assert.Equal(1, TestGame.OnDisk<GameDb>().NumOfRateUsRate);
        host.Do("wait 5");
        Assert.Equal(6, TestGame.Save.OutterStageOrder);
    }

    [Theory]
    [InlineData(0, 1)]  // "No, thanks": no store, the ladder goes on
    [InlineData(1, 2)]  // already asked the most times: no alert at all
    public void RateUsDeclinedOrAlreadyAskedGoesOnWithoutRating(int shownBefore, int shownAfter)
    {
        // In both cases no store URL is opened, nothing is rated, the show counter ends at
        // shownAfter and the ladder moves on to stage 6.
        Host host = TestGame.StartAt(5, db => db.NumOfRateUsShow = shownBefore);
        EndMatch(host, "Win");
        host.Do("wait 7");
        Assert.Equal(shownBefore == 0, TestGame.Output.Contains("Love This Game?"));
        host.Do("call OGNativeHelper.OnAlertDismissed 0,1");
        host.Do("wait 5");
        Assert.DoesNotContain("OpenURL", TestGame.Output);
        Assert.Equal(0, TestGame.Save.NumOfRateUsRate);
        Assert.Equal(shownAfter, TestGame.Save.NumOfRateUsShow);
        Assert.Equal(6, TestGame.Save.OutterStageOrder);
    }

    [Fact]
    public void LastRivalBeatenShowsTheEndingAndTheRivalSceneThenPlaysTheTournament()
    {
        // Beating stage 9 ends the rival mode, shown by the ending title and by the completion
        // flag written to disk.
        Host host = TestGame.StartAt(9, db => db.NumOfRateUsShow = 1);
        EndMatch(host, "Win");
        host.Do("wait 9");
        Assert.Equal("You beat all 10 rivals!", Scene.Ending.TitleText.text);
        Assert.True(TestGame.OnDisk<GameDb>().IsRivalModeComplete);

        // Share is recorded with the ending title; Home then leaves no current scene and hides the
        // rival scene.
        host.Do("call RivalModeEnding.OnShareBtnClick");
        host.Do("call RivalModeEnding.OnHomeBtnClick");
        host.Do("wait 1");
        Assert.Contains("ShareGIFLink(\"You beat all 10 rivals!\"", TestGame.Output);
        Assert.Null(Mgr.CurScene);
        Assert.False(Scene.gameObject.activeSelf);

        // Reopening the scene once the rival mode is complete switches to the tournament mode and
        // greets it on the ladder; 4 seconds later the core names round 1.
        host.Do("call GameMgr.ShowScene RivalModeScene");
        host.Do("wait 1");
        Assert.Equal(GameMgr.GameMode.OGTournamentMode, Mgr.curGameMode);
        Assert.True(TestGame.Save.isTournamentModeEnter);
        Assert.Equal("WELCOME TO THE TOURNAMENT", Scene.Bridge.WordText.text);
        host.Do("wait 4");
        Assert.Equal("ROUND 1", Scene.BTCore.ManBNameTextLine1.text);
    }

    [Fact]
    public void TournamentFinalWonShowsTheTournamentEnding()
    {
        Host host = TestGame.StartAt(9, db =>
        {
            db.IsRivalModeComplete = true;
            db.isTournamentModeEnter = true;
            // Tournament stage 5 is played as the final, so winning it shows the tournament ending
            // and saves the completion.
            db.OGTournamentStageOrder = 5;
        });
        Assert.Equal(GameMgr.GameMode.OGTournamentMode, Mgr.curGameMode);
        EndMatch(host, "Win");
        host.Do("wait 9");
        Assert.Equal("Tournament champion!", Scene.Ending.TitleText.text);
        Assert.True(TestGame.OnDisk<GameDb>().isTournamentModeComplete);
    }

    [Theory]
    [InlineData(1, false, true)]
    [InlineData(0, false, false)]  // below AdBannerShowFromStageNum
    [InlineData(1, true, false)]   // ads removed
    public void BannerShowsAfterALostMatchFromItsStageUnlessAdsAreRemoved(int stage, bool removeAds, bool shown)
    {
        // Each case loses a match at a stage, with or without ads removed; the banner flag and the
        // Output line must both agree with shown.
        Host host = TestGame.StartAt(stage, db => db.IsRemoveAds = removeAds);
        EndMatch(host, "Lose");
        host.Do("wait 6");
        Assert.Equal(shown, Mgr.IsBannerShow);
        Assert.Equal(shown, TestGame.Output.Contains("[Ads] banner shown"));
    }

    /// <summary>
    /// Two whole matches lost by letting every ball pass: the lost points make the attempt count
    /// 3 and then 6, past the first interstitial due at 4.
    /// </summary>
    [Fact]
    public void InterstitialShowsAtTheFirstLostMatchPastItsAttempt()
    {
        // A last show time of -1000 puts the previous interstitial far in the past, so only the
        // attempt count decides.
        Host host = TestGame.StartAt(1, db => db.LastInterstitialShowTimeInSeconds = -1000);
        host.Do("wait 1");
        // Each pass waits out a point, taps twice to replay, waits for the match to end and
        // retries; the ball is never touched, so every point is lost.
        for (int match = 0; match < 2; match++)
        {
            Assert.DoesNotContain("interstitial opening", TestGame.Output);
            host.Do("wait 6");
            host.Do("call RivalModeScene.OnTouchPanelClick");
            host.Do("wait 3");
            host.Do("call RivalModeScene.OnTouchPanelClick");
            host.Do("wait 10");
            host.Do("call RivalModeScene.OnRetryBtnCLick");
        }
        // Six attempts after two matches, with exactly one interstitial counted on disk.
        Assert.Equal(6, Mgr.numOfAttempt);
        Assert.Contains("interstitial opening", TestGame.Output);
        Assert.Equal(1, TestGame.OnDisk<GameDb>().NumOfInterstitialShow);
    }

    [Theory]
    [InlineData(3, -1000f, false, false, true)]
    [InlineData(1, -1000f, false, false, false)]  // before the first due attempt
    [InlineData(3, 60f, false, false, false)]     // within the gap of the last one (new save: 60 s)
    [InlineData(3, -1000f, true, false, false)]   // ads removed
    [InlineData(3, -1000f, false, true, false)]   // another ad showing
    public void InterstitialRules(int attemptsBefore, float lastShown, bool removeAds, bool adShowing, bool shown)
    {
        Host host = TestGame.StartAt(1, db =>
        {
            db.LastInterstitialShowTimeInSeconds = lastShown;
            db.IsRemoveAds = removeAds;
        });
        // The attempt count and the ad-showing flag are set directly on the manager after the
        // start, before the match is lost.
        Mgr.numOfAttempt = attemptsBefore;
        Mgr.isAdsShowing = adShowing;
        EndMatch(host, "Lose");
        host.Do("wait 4");
        Assert.Equal(shown, TestGame.Output.Contains("interstitial opening"));
        if (shown)
        {
            // The next one is due three attempts later.
            host.Do("call RivalModeScene.OnRetryBtnCLick");
            EndMatch(host, "Lose");
            host.Do("wait 4");
            // A second lost match right after the retry still leaves one interstitial counted.
            Assert.Equal(1, TestGame.Save.NumOfInterstitialShow);
        }
    }

    [Fact]
    public void SettingsButtonPausesResumesAndGoesHome()
    {
        Host host = TestGame.StartAt(1);
        // After 4.5 seconds the rally is under way when the settings button pauses it.
        host.Do("wait 4.5");
        host.Do("call SettingController.OnSettingBtnDown");
        Assert.True(Scene.BTCore.IsGamePause);
        Assert.Equal("PAUSED", Scene.Bridge.TitleText.text);
        // The core's state is recorded and must not change during 5 paused seconds, and the enemy
        // score stays 0.
        Core.SequenceStates state = Scene.BTCore.SequenceState;
        host.Do("wait 5");
        Assert.Equal(state, Scene.BTCore.SequenceState);
        Assert.Equal("0", Scene.EnemyScoreText.text);

        // Resume unpauses and hides the ladder; with nobody swinging, the enemy scores within 3
        // seconds.
        host.Do("tap RESUME");
        Assert.False(Scene.BTCore.IsGamePause);
        Assert.False(Scene.Bridge.gameObject.activeSelf);
        host.Do("wait 3");
        Assert.Equal("1", Scene.EnemyScoreText.text);

        host.Do("call SettingController.OnSettingBtnDown");
        // Home from the pause menu leaves no current scene, hides the rival scene and does not
        // leave the core paused.
        host.Do("tap HOME");
        Assert.Null(Mgr.CurScene);
        Assert.False(Scene.gameObject.activeSelf);
        Assert.False(Scene.BTCore.IsGamePause);
    }

    [Fact]
    public void BackKeyPausesAndResumesInPlay()
    {
        Host host = TestGame.StartAt(1);
        host.Do("wait 4.5");
        // In play, escape toggles the pause on and then off again.
        host.Do("key escape");
        Assert.True(Scene.BTCore.IsGamePause);
        Assert.Equal("PAUSED", Scene.Bridge.TitleText.text);
        host.Do("key escape");
        Assert.False(Scene.BTCore.IsGamePause);
    }

    [Fact]
    public void BackKeyIsIgnoredWhileTheSceneForbidsIt()
    {
        Host host = TestGame.StartAt(6);
        EndMatch(host, "Win");
        // 2.5 seconds after the win the manager's canBack is false, and escape neither pauses nor
        // shows PAUSED.
        host.Do("wait 2.5");
        Assert.False(Mgr.canBack);
        host.Do("key escape");
        Assert.False(Scene.BTCore.IsGamePause);
        Assert.NotEqual("PAUSED", Scene.Bridge.TitleText.text);
    }

    [Fact]
    public void BackKeyPressesOkOnTheRuleAndNoThanksOnTheRevive()
    {
        // Stage 0 with the 3-ball rule unseen brings up the rule; escape closes it like OK and the
        // READY text follows.
        Host host = TestGame.StartAt(0, db => db.isWin3BallToPassShow = false);
        host.Do("wait 3");
        RivalModeRule rule = Scene.GetComponentInChildren<RivalModeRule>();
        Assert.True(rule.gameObject.activeSelf);
        host.Do("key escape");
        Assert.False(rule.gameObject.activeSelf);
        host.Do("wait 3");
        Assert.Equal("READY", Scene.BTCore.ReadyText.text);

        host = TestGame.StartAt(1);
        // With IsTestingRevive set, the lost match opens the revive; after two escapes one close
        // is counted and the ladder's retry button is showing.
        Mgr.IsTestingRevive = true;
        EndMatch(host, "Lose");
        host.Do("wait 3");
        Assert.True(Scene.Revive.gameObject.activeSelf);
        host.Do("key escape");
        host.Do("key escape");
        host.Do("wait 3");
        Assert.Equal(1, TestGame.Save.NumOfReviveClose);
        Assert.True(Scene.Bridge.RetryBtnImage.gameObject.activeInHierarchy);
    }
}
