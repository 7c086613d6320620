/*
 * Drives the game's plug-ins through a booted game: each test starts it with Boot or
 * TestGame.Start, sends host commands (debug-panel taps, calls, key presses, pause and resume,
 * waits) through Do, and then checks component state, the debug panel's status text, files saved
 * on disk and the text logged in TestGame.Output, which Count and LastAlertId search with regular
 * expressions. Tests that need servers run a Loopback, which points the game's server hosts at a
 * local HttpListener through WWW_HOST_MAP and records each request; outside its using block those
 * hosts are unreachable. The host field follows the latest start or reboot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The plug-ins' jobs (ads, billing, cross-sell, analytics, native helper, debug panel) driven as the
/// host example drives them: the game booted, debug-panel taps, the Java side's callbacks, pause/resume.
/// </summary>
public class PluginTests
{
    /// <summary>
    /// Replaced on every Boot, TestGame.Start and TestGame.Boot, so later Do calls act on the
    /// newest game.
    /// </summary>
    Host host;

    void Boot()
    {
        host = TestGame.Start();
        // Lets the game run briefly after boot, so work begun there, such as the first server
        // requests, has had time to answer before the checks.
        Do("wait 0.1");
    }

    void Do(params string[] lines)
    {
        // The whole Output is searched after the lines, so either phrase logged at any earlier
        // point also fails the call.
        foreach (string line in lines) host.Do(line);
        Assert.DoesNotContain("nothing shows", TestGame.Output);
        Assert.DoesNotContain("no active", TestGame.Output);
    }

    /// <summary>
    /// Counts matches in everything logged so far, which is why tests compare counts taken before
    /// and after a step.
    /// </summary>
    int Count(string pattern) { return Regex.Matches(TestGame.Output, pattern).Count; }

    /// <summary>
    /// Searches every root, inactive objects included; First throws when no such component exists.
    /// </summary>
    static T One<T>() { return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).First(); }

    static string Status { get { return One<OGBackdoorPanelScript>().statusText.text; } }

    /// <summary>
    /// Shows the panel and taps a section button, whose label is the section name inside "[ name
    /// ]".
    /// </summary>
    void OpenPanel(string section) { Do("call OGBackdoorPanelScript.Show", "tap [ " + section + " ]"); }

    [Fact]
    public void AdsLoadAndShowBannerInterstitialAndVideoFromTheDebugPanel()
    {
        Boot();
        OGAd ad = One<OGAd>();
        List<string> events = new List<string>();
        ad.OnBannerLoaded += () => events.Add("banner loaded");
        ad.OnInterstitialLoaded += () => events.Add("interstitial loaded");
        ad.OnInterstitialOpening += () => events.Add("interstitial opening");
        ad.OnInterstitialClosed += () => events.Add("interstitial closed");
        ad.OnVideoLoaded += () => events.Add("video loaded");
        ad.OnVideoOpening += () => events.Add("video opening");
        ad.OnVideoRewarded += (type, amount) => events.Add("video rewarded " + amount + " " + type);
        ad.OnVideoClosed += () => events.Add("video closed");

        OpenPanel("OGAd");
        Do("tap Set Rating T", "tap Load Banner", "wait 0.1", "tap Show Banner", "tap Hide Banner", "tap Load Interstitial", "tap Has Interstitial");
        // Asked straight after the load, HasInterstitial is False; after 0.1 it is True.
        Assert.Equal("HasInterstitial False", Status);
        Do("wait 0.1", "tap Has Interstitial");
        Assert.Equal("HasInterstitial True", Status);
        Do("tap Show Interstitial", "wait 0.1", "tap Load Video", "wait 0.1", "tap Has Video");
        Assert.Equal("Has Video True", Status);
        // Showing the video uses it up, so Has Video turns False at once.
        Do("tap Show Video", "tap Has Video");
        Assert.Equal("Has Video False", Status);
        Do("wait 0.1");

        // Once closed, the game loads the next interstitial and video.
        Assert.Equal(new[] { "banner loaded", "interstitial loaded", "interstitial opening", "interstitial closed", "interstitial loaded",
            "video loaded", "video opening", "video rewarded 1 coins", "video closed", "video loaded" }, events);
        // The banner's hide is logged right after its show.
        Assert.Matches(@"banner shown\s+\[Ads\] banner hidden", TestGame.Output);
        // Five requests, all with rating T: one banner, two interstitials and two videos, counting
        // the reloads after close.
        Assert.Equal(5, Count(@"\[Ads\] (banner|interstitial|video) request \(.*\) max_ad_content_rating=T"));
    }

    [Fact]
    public void AdUnitIdButtonsChooseTheIdOfTheNextLoadAndBannerReinitPutsTheRatingBackToMA()
    {
        Boot();
        OpenPanel("OGAd");
        // After rating G, each test-ID button changes only the ID used by the next load of its
        // kind.
        Do("tap Set Rating G", "tap Interstitial Use Test(Facebook) ID", "tap Load Interstitial", "tap Video Use Test(Unity) ID", "tap Load Video");
        Assert.Contains("interstitial request (YOUR_ANDROID_FACEBOOK_INTERSTITIAL_AD_UNIT_ID) max_ad_content_rating=G", TestGame.Output);
        Assert.Contains("video request (YOUR_ANDROID_UNITY_VIDEO_AD_UNIT_ID) max_ad_content_rating=G", TestGame.Output);

        Do("tap Banner Use Test(Google) ID", "tap Load Banner", "tap Vidoe Use OGkey ID", "tap Load Video");
        Assert.Equal("Command Sent", Status);
        // Loading with a new banner ID destroys the old banner and creates one with that ID.
        Assert.Matches(@"banner destroyed\s+\[Ads\] banner created \(ca-app-pub-3940256099942544/6300978111", TestGame.Output);
        // After that reinit both the banner and the next video request carry rating MA instead of
        // G.
        Assert.Contains("banner request (ca-app-pub-3940256099942544/6300978111) max_ad_content_rating=MA", TestGame.Output);
        Assert.Contains("video request (YOUR_ANDROID_ADMOB_VIDEO_ID) max_ad_content_rating=MA", TestGame.Output);
    }

    [Fact]
    public void BillingInitializesWithTheProductListAndAPurchaseAnswersUnpaid()
    {
        Boot();
        OGBilling billing = One<OGBilling>();
        List<string> failed = new List<string>(), paid = new List<string>();
        billing.OnPurchaseProductFailedDelegate += failed.Add;
        billing.OnPurchaseProductSucceedDelegate += paid.Add;

        Do("call OGBilling.PurchaseProduct tablefull_remove_ads", "wait 0.1");
        // The first purchase starts initialization, logged with the product list:
        // tablefull_remove_ads as NonConsumable.
        Assert.Contains("[Billing] initializing: tablefull_remove_ads (NonConsumable)", TestGame.Output);
        // The purchase fails once with PaymentDeclined, as the failure delegate's single string,
        // and the success delegate is not called.
        Assert.Equal("ProcessPurchase: FAIL. product: 'tablefull_remove_ads', Reason: 'PaymentDeclined'", failed.Single());
        Assert.Empty(paid);
        // After a pause, the save on disk still has IsRemoveAds false.
        Do("pause");
        Assert.False(TestGame.OnDisk<GameDb>().IsRemoveAds);
    }

    [Fact]
    public void BillingRefusesBusyUnknownAndOfflinePurchasesAndAndroidRestore()
    {
        // Before the first frame the store is still initializing.
        host = TestGame.Start(null, false);
        OGBilling billing = One<OGBilling>();
        billing.LogEnabled = true;
        List<string> failed = new List<string>();
        billing.OnPurchaseProductFailedDelegate += failed.Add;

        // Refused while the store is still initializing.
        billing.PurchaseProduct("tablefull_remove_ads");
        Assert.Contains("Some buying are run", TestGame.Output);
        Engine.Step(2);
        // Two purchases back to back: the first is sent and the second refused as busy, giving one
        // declined payment and two busy messages in total, one from before initialization ended.
        billing.PurchaseProduct("tablefull_remove_ads");
        billing.PurchaseProduct("tablefull_remove_ads");
        Engine.Step(2);
        Assert.Equal(1, Count(@"\[Billing\] purchase tablefull_remove_ads: payment declined"));
        Assert.Equal(2, Count("Some buying are run"));

        int failures = failed.Count;
        // coin_50 is not among the initialized products: it is refused with a log, never sent, and
        // the failure delegate is not called.
        billing.PurchaseProduct("coin_50");
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", TestGame.Output);
        Assert.DoesNotContain("Purchasing product asychronously: 'coin_50'", TestGame.Output);
        Assert.Equal(failures, failed.Count);

        bool restored = false;
        billing.OnRestoreCompletedDelegate += ok => restored = true;
        // Restore on Android only logs a failure; OnRestoreCompletedDelegate does not fire.
        billing.RestorePurchases();
        Engine.Step(2);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", TestGame.Output);
        Assert.False(restored);

        // With the internet unreachable, the purchase and the restore each show the connection
        // alert, and no further purchase is sent, so one "[Billing] purchase " line remains.
        Do("call Application.set_internetReachability NotReachable", "call OGBilling.PurchaseProduct tablefull_remove_ads", "call OGBilling.RestorePurchases");
        Assert.Equal(2, Count("OGNativeHelper_v2.ShowAlert\\(\"Unable to Connect to Internet\""));
        Assert.Equal(1, Count(@"\[Billing\] purchase "));
    }

    /// <summary>
    /// One app entry of the cross-sell config; the sku also names its package com.example.sku, its
    /// deep link and its image on ogserver.example, and rotationLimit feeds the rotation that
    /// CrossSellRotatesByTheGamesPriority checks.
    /// </summary>
    static string AppConfig(string sku, int rotationLimit)
    {
        return "<csAppConfig><sku>" + sku + "</sku><itunesAppId>1</itunesAppId><androidPackage>com.example." + sku + "</androidPackage><deepLinkScheme>" + sku
            + "</deepLinkScheme><deepLinkSchemeIOS9Index>" + sku + "9</deepLinkSchemeIOS9Index><rotationLimit>" + rotationLimit + "</rotationLimit>"
            + "<fullAdPortraitUrl>http://ogserver.example/img/" + sku + ".png</fullAdPortraitUrl><fullAdPortraitHash>h-" + sku + "</fullAdPortraitHash></csAppConfig>";
    }

    // The game's own priority (its sku skipped) wins over the "*" one.
    static readonly string ConfigXml = "<OGCrossSellConfig><configSource>test</configSource><configVersion>1</configVersion><crossPriorities>"
        + "<crossPriority>*: game2</crossPriority><crossPriority>tablefull : game1, tablefull, game2</crossPriority></crossPriorities>"
        + "<appConfigs>" + AppConfig("game1", 2) + AppConfig("game2", 1) + "</appConfigs></OGCrossSellConfig>";

    /// <summary>
    /// Serves the config at its path and two PNGs of different sizes, 4 by 6 for game1 and 3 by 5
    /// for game2, so a sprite's width shows which image was loaded; the caller disposes it.
    /// </summary>
    Loopback CrossSellServer()
    {
        Loopback server = new Loopback();
        server.Files["/api/v4/config"] = Encoding.UTF8.GetBytes(ConfigXml);
        server.Files["/img/game1.png"] = new Texture2D(4, 6).EncodeToPNG();
        server.Files["/img/game2.png"] = new Texture2D(3, 5).EncodeToPNG();
        return server;
    }

    /// <summary>
    /// Where the cross-sell keeps its saved config and images, under persistentDataPath.
    /// </summary>
    string CrossSellFile(string name) { return Path.Combine(Application.persistentDataPath, "CrossSell", name); }

    [Fact]
    public void CrossSellDownloadsItsConfigAndImagesAndShowsTheAdWithTickAndCross()
    {
        using (Loopback server = CrossSellServer())
        {
            Boot();
            // The first request is the config POST, with the api_key header and the form body
            // key=cross_sell&environment=live.
            Assert.Equal("POST /api/v4/config api_key=YOUR_OG_SERVER_API_KEY key=cross_sell&environment=live", server.Requests[0]);
            // Image GETs carry no api_key and no body, hence the trailing space.
            Assert.Contains("GET /img/game1.png api_key= ", server.Requests);
            // The config is saved on disk exactly as served.
            Assert.Equal(ConfigXml, File.ReadAllText(CrossSellFile("OGCrossSellConfig.xml")));
            Assert.True(File.Exists(CrossSellFile("game2.png")));
        }
        OGCrossSell crossSell = One<OGCrossSell>();
        List<string> events = new List<string>();
        crossSell.onAdPopupDelegate += sku => events.Add("shown " + sku);
        crossSell.onTickButtonClickedDelegate += sku => events.Add("tick " + sku);
        crossSell.onCrossButtonClickedDelegate += sku => events.Add("cross " + sku);
        OGCrossSellPrefabScript view = crossSell.prefabController;
        Assert.False(view.adImage.gameObject.activeSelf);

        OpenPanel("OGCrossSell");
        Do("tap Show CrossSell Ad");
        Assert.Equal("[OGCrossSell] Ad Popped up", Status);
        Assert.True(view.adImage.gameObject.activeInHierarchy);
        // Width 4 shows that game1's image is the one displayed.
        Assert.Equal(4f, view.adImage.sprite.rect.width);
        Do("tap tickButton");
        Assert.False(view.tickButton.gameObject.activeSelf);
        // Tick opens the Play Store page built from game1's androidPackage and hides the tick
        // button.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.game1\n", TestGame.Output);
        Do("tap Show CrossSell Ad", "tap crossButton");
        Assert.False(view.crossButton.gameObject.activeSelf);
        // Each show fires onAdPopupDelegate before the tick or cross delegate; both shows go to
        // game1.
        Assert.Equal(new[] { "shown game1", "tick game1", "shown game1", "cross game1" }, events);

        // Once disabled, ShowFullAd returns false.
        crossSell.DisableFullAd();
        Assert.False(crossSell.ShowFullAd());
        OGCrossSellDb saved = TestGame.OnDisk<OGCrossSellDb>("OGCrossSellDb.json");
        Assert.True(saved.isDisableFullAd);
        // Two shows give two impressions, and only the tick counts as a click, recording game1 in
        // clickedYesStrings.
        Assert.Equal("game1", saved.clickedYesStrings);
        Assert.Equal(2, saved.appData[0].impressionCount);
        Assert.Equal(1, saved.appData[0].clickCount);
    }

    [Fact]
    public void CrossSellRotatesByTheGamesPriorityAndRaisesEveryLimitOnceAllAreUsedUp()
    {
        // The server lives only through the boot, when the config and images are fetched.
        using (CrossSellServer()) Boot();
        OGCrossSell crossSell = One<OGCrossSell>();
        // The order comes from tablefull's own priority, game1, tablefull, game2, with tablefull
        // itself skipped.
        Assert.Equal(new[] { "game1", "game2" }, crossSell.crossableCsApps.Select(a => a.appData.sku));
        List<string> shown = new List<string>();
        crossSell.onAdPopupDelegate += shown.Add;
        for (int i = 0; i < 6; i++) Assert.True(crossSell.ShowFullAd());
        // game1's limit is 2 and game2's 1, so each round shows game1 twice and then game2 once.
        Assert.Equal("game1 game1 game2 game1 game1 game2".Split(' '), shown);
        // The final limits fit each one rising by its rotationLimit whenever both are used up:
        // game1 2, 4, 6 and game2 1, 2, 3.
        Assert.Equal(new[] { 6, 3 }, crossSell.crossableCsApps.Select(a => a.appData.currentRotationLimit));
    }

    [Fact]
    public void CrossSellReloadsItsSavedConfigAndImagesAndReportsAClickedAppOnceInstalled()
    {
        using (Loopback server = CrossSellServer())
        {
            Boot();
            One<OGCrossSell>().ShowFullAd();
            // The tick marks game1 as clicked and the pause saves that.
            Do("tap tickButton", "pause");
            // Counts only cross-sell config POSTs and image GETs, so other requests at the reboot
            // do not matter.
            Func<int> crossSellRequests = () => server.Requests.Count(r => r.Contains("key=cross_sell") || r.StartsWith("GET /img/"));
            int requests = crossSellRequests();
            // A reboot while the server still runs makes no new cross-sell requests, so the saved
            // config and images are loaded from disk.
            host = TestGame.Boot();
            Do("wait 0.1");
            Assert.Equal(requests, crossSellRequests());
        }
        OGCrossSell crossSell = One<OGCrossSell>();
        List<CsApp> installed = null;
        List<string> shown = new List<string>();
        crossSell.onAppInstalledDelegate += apps => installed = apps;
        crossSell.onAdPopupDelegate += shown.Add;
        Assert.True(crossSell.ShowFullAd());
        // SetAnswer makes the Java DetectGame call answer true for game1's package; after the
        // pause and resume the installed check runs again.
        Do("call AndroidJavaObject.SetAnswer DetectGame(\"com.example.game1\") true", "pause", "resume", "wait 0.1");
        Assert.Equal("game1", installed.Single().appConfig.sku);
        // The installed app reported is game1, marked as clicked yes, and its image file is
        // deleted.
        Assert.True(installed.Single().IsClickedYes);
        Assert.False(File.Exists(CrossSellFile("game1.png")));
        Assert.True(crossSell.ShowFullAd());
        // game1 is shown before the install and game2 after, so the installed app leaves the
        // rotation.
        Assert.Equal(new[] { "game1", "game2" }, shown);
    }

    /// <summary>
    /// The OG server's answer to the game's remote config request, with these elements set.
    /// </summary>
    static void ServeRemoteConfig(Loopback server, string elements)
    {
        // The key includes the form body, so only a POST whose body is
        // key=OGRemoteSku&environment=live gets this answer; the cross-sell's POST to the same
        // path falls back to the path-only entry.
        server.Files["/api/v4/config key=" + OGKey.OGRemoteSku + "&environment=live"] = Encoding.UTF8.GetBytes("<RemoteConfig>" + elements + "</RemoteConfig>");
    }

    [Fact]
    public void RemoteConfigFetchedAtBootIsUsedAndOnlyANewVersionRefreshesTheCrossSell()
    {
        using (Loopback server = CrossSellServer())
        {
            // Until a remote config is served, the server answers with the cross-sell's config.
            Boot();
            // The remote config request is a POST whose form body names the sku tablefull.
            Assert.Contains("POST /api/v4/config api_key=YOUR_OG_SERVER_API_KEY key=tablefull&environment=live", server.Requests);
            // That answer fails to parse, so ConfigSource stays "local" and
            // AdBannerShowFromStageNum keeps its local value 1.
            Assert.Contains("Warning: [OGRemoteConfig] Unreadable config, the local config stays", TestGame.Output);
            Assert.Equal(("local", 1), (TechMgr.Remote.Config.ConfigSource, TechMgr.Remote.Config.AdBannerShowFromStageNum));
            Do("pause");

            // With its config and images saved, the cross-sell's own boot pass is over when the
            // answer comes; a new version runs another pass, which checks the installed apps.
            Func<int> installChecks = () => Count("DetectGame\\(\"com.example.game1\"\\)");
            int checks = installChecks();
            // Version 7 replaces the local values (source "remote", 9) and, after the reboot, adds
            // DetectGame checks for game1.
            ServeRemoteConfig(server, "<ConfigVersion>7</ConfigVersion><AdBannerShowFromStageNum>9</AdBannerShowFromStageNum>");
            host = TestGame.Boot();
            Do("wait 0.1");
            Assert.Equal(("remote", 9), (TechMgr.Remote.Config.ConfigSource, TechMgr.Remote.Config.AdBannerShowFromStageNum));
            Assert.True(installChecks() > checks);
            checks = installChecks();

            // Version 0, served after 7, still gives a remote config but adds no DetectGame
            // checks.
            ServeRemoteConfig(server, "<ConfigVersion>0</ConfigVersion>");
            host = TestGame.Boot();
            Do("wait 0.1");
            Assert.Equal("remote", TechMgr.Remote.Config.ConfigSource);
            Assert.Equal(checks, installChecks());
        }
    }

    [Fact]
    public void CrossSellRefreshesOnResumeOnceItsConfigIsOldAndFromItsDebugButtons()
    {
        using (Loopback server = CrossSellServer())
        {
            // Counts only the cross-sell's config downloads.
            Func<int> configs = () => server.Requests.Count(r => r.StartsWith("POST /api/v4/config") && r.Contains("key=cross_sell"));
            Boot();
            // A resume right after boot, with a fresh config file, downloads nothing.
            Do("pause", "resume", "wait 0.1");
            Assert.Equal(1, configs());
            // Backdating the saved config by five hours makes the next resume download it again.
            File.SetLastWriteTime(CrossSellFile("OGCrossSellConfig.xml"), DateTime.Now.AddHours(-5));
            Do("pause", "resume", "wait 0.1");
            Assert.Equal(2, configs());

            OpenPanel("OGCrossSell");
            Do("tap Download Staging Config", "wait 0.1");
            // The staging button sends environment=staging in the form body.
            Assert.EndsWith("key=cross_sell&environment=staging", server.Requests.Last(r => r.StartsWith("POST")));
            Assert.Equal("Cross Sell Config Downloaded", Status);
            Do("tap Print Priority Summary");
            // The summary counts both crossable apps.
            Assert.Contains("Ads Summary: 2 of 2 available apps", TestGame.Output);
        }
    }

    [Fact]
    public void AnalyticsStartsFirebaseWithTheUserAndCountryAndUploadsTheSnapshot()
    {
        using (Loopback server = new Loopback())
        {
            // Country answer for France; only iso_code, geoname_id and names are given.
            server.Files["/geoip/v2.1/country/me"] = Encoding.UTF8.GetBytes("{\"country\":{\"iso_code\":\"FR\",\"geoname_id\":3017382,\"names\":{\"de\":\"Frankreich\"}}}");
            // Empty answer for the analytics upload, which posts to the root path.
            server.Files["/"] = new byte[0];
            Boot();
            // Boot logs the user id, the first-open event with its date and the country from the
            // geoip answer.
            Assert.Contains("[Firebase] SetUserId " + TechMgr.Analytics.m_autoDb.userGuid, TestGame.Output);
            Assert.Contains("[Firebase] LogEvent App_First_Open DateTime=" + TechMgr.Stats.db.dateTimeFirstActive.ToLongDateString(), TestGame.Output);
            Assert.Contains("[Firebase] SetUserProperty country=FR", TestGame.Output);
            Assert.Equal("Detect Done", Status);
            // The geoip request carries Basic authorization, Base64 of user id and licence key
            // joined by a colon; Loopback records it in place of the body.
            Assert.Contains("GET /geoip/v2.1/country/me api_key= Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("YOUR_GEOIP_USER_ID:YOUR_GEOIP_LICENSE_KEY")), server.Requests);

            // Setting the stage before posting puts 3 in the uploaded snapshot, read back from the
            // JSON part of the recorded POST.
            TechMgr.Datastore.GameDb.OutterStageOrder = 3;
            Do("call OGAnalytics.PostDataToServerIfOk", "wait 0.1", "call OGGoogleAnalytics.LogIntParameterEvent Level_Win level 3");
            string post = server.Requests.Single(r => r.StartsWith("POST / "));
            Assert.StartsWith("POST / api_key=YOUR_OG_ANALYTICS_API_KEY {", post);
            Assert.Equal(3, JsonUtility.FromJson<AnalyticsDB>(post.Substring(post.IndexOf('{'))).OuterStageReached);
            Assert.Contains("[OGAnalytics] Data uploaded", TestGame.Output);
            // An int parameter event is logged as name=value.
            Assert.Contains("[Firebase] LogEvent Level_Win level=3", TestGame.Output);
        }
    }

    [Fact]
    public void AnalyticsUploadKeepsToSamplingIntervalDisabledVersionsAndTheSwitch()
    {
        using (Loopback server = new Loopback())
        {
            server.Files["/"] = new byte[0];
            // The remote config sets a 10-second upload interval and a sampling probability of 50.
            ServeRemoteConfig(server, "<OGAnalyticsUploadIntervalInSeconds>10</OGAnalyticsUploadIntervalInSeconds><OGAnalyticsSamplingProbability>50</OGAnalyticsSamplingProbability>");
            Boot();
            RemoteConfig config = TechMgr.Remote.Config;
            // Each call tries an upload, waits 0.1 and returns the number of analytics POSTs so
            // far.
            Func<int> post = () =>
            {
                Do("call OGAnalytics.PostDataToServerIfOk", "wait 0.1");
                return server.Requests.Count(r => r.StartsWith("POST / "));
            };
            // A roll of 60 against 50 sends nothing and 40 sends; a second try at once is held
            // back until the 10 seconds have passed.
            TechMgr.Analytics.m_autoDb.samplingRoll = 60;
            Assert.Equal(0, post());
            TechMgr.Analytics.m_autoDb.samplingRoll = 40;
            Assert.Equal(1, post());
            Assert.Equal(1, post());
            Do("wait 10");
            Assert.Equal(2, post());
            Do("wait 10");
            // With the disabled-version list "{2.3,2.4}" nothing is sent; an empty list with
            // OGAnalyticsEnable false sends nothing either.
            config.OGAnalyticsAndroidDisabledVersion = "{2.3,2.4}";
            Assert.Equal(2, post());
            config.OGAnalyticsAndroidDisabledVersion = "{}";
            config.OGAnalyticsEnable = false;
            Assert.Equal(2, post());
        }
    }

    [Fact]
    public void StatsCountForegroundTimeOnlyAndGeoipReportsFailures()
    {
        Boot();
        // With no Loopback, geoip.maxmind.com is not mapped, so WWW fails with "host not
        // reachable" and no country property is set.
        Assert.Contains("Warning: [OGGeoip] DetectCountry failed: host not reachable", TestGame.Output);
        Assert.DoesNotContain("[Firebase] SetUserProperty country", TestGame.Output);
        float start = TechMgr.Stats.AccumAppTimeInSeconds;
        // Two seconds in the foreground, then five paused: the saved time grows by about 2, the
        // paused five not counted.
        Do("wait 2", "pause", "wait 5");
        OGStatsDb saved = TestGame.OnDisk<OGStatsDb>("OGStatsDb.json");
        Assert.InRange(saved.accumAppTimeInSeconds - start, 1.95f, 2.05f);
        Do("resume", "wait 1");
        // One more foreground second brings the total to about 3.
        Assert.InRange(TechMgr.Stats.AccumAppTimeInSeconds - start, 2.95f, 3.05f);

        List<string> answers = new List<string>();
        using (Loopback server = new Loopback())
        {
            // A country object with no fields makes the callback report failure with an empty iso,
            // id 0 and null names: "False  0 True", the double space coming from the empty iso.
            server.Files["/geoip/v2.1/country/me"] = Encoding.UTF8.GetBytes("{\"country\":{}}");
            TechMgr.Geoip.DetectCountry((ok, iso, id, names) => answers.Add(ok + " " + iso + " " + id + " " + (names == null)));
            Do("wait 0.1");
            server.Files["/geoip/v2.1/country/me"] = Encoding.UTF8.GetBytes("{\"country\":{\"iso_code\":\"JP\",\"geoname_id\":1861060,\"names\":{\"en\":\"Japan\"}}}");
            // names["en"] gives the value's JSON text, quotes included, hence the expected
            // "\"Japan\"".
            TechMgr.Geoip.DetectCountry((ok, iso, id, names) => answers.Add(ok + " " + iso + " " + id + " " + names["en"]));
            Do("wait 0.1");
        }
        Assert.Equal(new[] { "False  0 True", "True JP 1861060 \"Japan\"" }, answers);
    }

    /// <summary>
    /// The id of the latest alert, from the last "ShowAlert alertIdx N" logged; throws when none
    /// was logged.
    /// </summary>
    int LastAlertId() { return int.Parse(Regex.Matches(TestGame.Output, @"ShowAlert alertIdx (\d+)").Last().Groups[1].Value); }

    [Fact]
    public void NativeHelperAlertsStoreDetectKeyboardScreenshotAndShare()
    {
        Boot();
        OpenPanel("OGNativeHelper");
        Do("tap Show Alert");
        int id = LastAlertId();
        // OnAlertDismissed takes "button,alertId"; button 1 on this alert runs its callback, which
        // opens a second alert with the next id.
        Do("call OGNativeHelper.OnAlertDismissed 1," + id, "wait 0.1");
        Assert.Contains("ShowAlert(\"Alert Callback 1\", \"You tap the [ ★Let's do it!★ ] button\", \"No\", \"Yes\", " + (id + 1) + ")", TestGame.Output);

        int storeClosed = 0;
        One<OGNativeHelper>().onAppStoreCloseDelegate += () => storeClosed++;
        // Only the first resume after opening the store calls onAppStoreCloseDelegate.
        Do("tap Open Device AppStore", "pause", "resume", "pause", "resume");
        Assert.Equal(1, storeClosed);

        // DetectGame for that package answers true, so the panel reports Tough2 installed.
        Do("call AndroidJavaObject.SetAnswer DetectGame(\"com.rentelor.noone\") true", "tap Detect App Installed (Tough2)");
        Assert.Equal("Tough2 installed: [ Yes ]", Status);
        Do("tap Open App (Tough2)");
        Assert.Contains("Java com.rentelor.OGNativeHelper.OpenGame(\"com.rentelor.noone\")", TestGame.Output);

        string typed = null;
        TechMgr.NativeHelper.OpenKeyboard("Prefilled", text => typed = text);
        // Submitted keyboard text reaches the callback after the wait.
        Do("call TouchScreenKeyboard.Submit hello", "wait 0.1");
        Assert.Equal("hello", typed);

        string shot = Path.Combine(Application.persistentDataPath, "Screenshot.png");
        // The button saves Screenshot.png under persistentDataPath and shares it with fixed text
        // and link.
        Do("tap Take Screenshot & Share", "wait 0.1");
        Assert.True(File.Exists(shot));
        Assert.Contains("OGNativeHelper.ShareCustomImage(\"Think you can do better? Download Toughest Game Ever 2! #Games\", \"http://bit.ly/H2iPhone\", \"" + shot + "\")", TestGame.Output);
        // A share with a missing image path logs no ShareCustomImage call, so only the first
        // "Look" share appears.
        Do("call OGNativeHelper.ShareCustomImage Look http://x.example " + shot, "call OGNativeHelper.ShareCustomImage Look http://x.example /missing.png", "wait 0.1");
        Assert.Equal(1, Count("ShareCustomImage\\(\"Look\""));
        Do("call OGNativeHelper.ShareGIFLink Won! http://gif.example/1", "wait 0.1");
        Assert.Contains("OGNativeHelper_v2.ShareGIFLink(\"Won!\", \"http://gif.example/1\")", TestGame.Output);
    }

    [Fact]
    public void AlertDismissalReachesOnlyItsOwnCallbackAtTheEndOfTheFrame()
    {
        Boot();
        List<string> calls = new List<string>();
        // Three alerts with consecutive ids: A gets c-2, B c-1 and C c.
        TechMgr.NativeHelper.ShowAlert("A", "a", "OK", button => calls.Add("A" + button));
        TechMgr.NativeHelper.ShowAlert("B", "b", "No", "Yes", button => calls.Add("B" + button));
        TechMgr.NativeHelper.ShowAlert("C", "c", "OK", null);
        int c = LastAlertId();
        // Dismissal callbacks run at the end of the frame, so nothing is called before the wait.
        Do("call OGNativeHelper.OnAlertDismissed 1," + (c - 1));
        Assert.Empty(calls);
        // C has a null callback and 999 matches no alert, so neither adds to calls, and A's answer
        // lands after B's.
        Do("wait 0.1", "call OGNativeHelper.OnAlertDismissed 0," + c, "call OGNativeHelper.OnAlertDismissed 0,999", "call OGNativeHelper.OnAlertDismissed 0," + (c - 2), "wait 0.1");
        Assert.Equal(new[] { "B1", "A0" }, calls);
    }

    [Fact]
    public void ViralSurveyShowsAfterTenMinutesOfAppTimeUntilAScoreIsStored()
    {
        Boot();
        // 590 foreground seconds, then 30 paused that do not count: the survey is not shown yet.
        Do("wait 590", "call OGNativeHelper.ShowViralSurvey", "pause", "wait 30", "resume", "call OGNativeHelper.ShowViralSurvey");
        Assert.Equal(0, Count(@"ShowViralSurvey\("));
        // Ten more foreground seconds reach 600 and the survey shows.
        Do("wait 10", "call OGNativeHelper.ShowViralSurvey");
        Assert.Equal(1, Count(@"ShowViralSurvey\("));
        // Dismissed with 2, it stores a score of 3 and later calls show nothing.
        Do("call OGNativeHelper.OnViralSurveyDismissed 2", "call OGNativeHelper.ShowViralSurvey", "pause");
        Assert.Equal(1, Count(@"ShowViralSurvey\("));
        Assert.Equal(3, TestGame.OnDisk<OGAnalyticsAutoDb>("OGAnalyticsAutoDb.json").viralSurveyScore);
    }

    [Fact]
    public void DebugPanelShowsAndHidesAndItsSectionsButtonsAndInputFieldsWork()
    {
        Boot();
        OGBackdoorPanelScript panel = One<OGBackdoorPanelScript>();
        Assert.False(panel.view.activeSelf);
        string entered = null;
        // The field is added with a placeholder label, an initial text and an end-edit callback.
        panel.AddInputField("User name", "guest", text => { entered = text; TechMgr.Backdoor.SetStatus("Name " + text); });
        // Single also checks that this is the only input field in the panel.
        UnityEngine.UI.InputField field = panel.contentPanel.GetComponentsInChildren<UnityEngine.UI.InputField>(true).Single();

        Do("call OGBackdoorPanelScript.Show");
        // Showing the panel sets the status to an address to open.
        Assert.Equal("Open [ http://127.0.0.1:8888 ] in Macbook", Status);
        // The field stays hidden until its section, OGNativeHelper, is opened.
        Assert.False(field.gameObject.activeSelf);
        Do("tap [ OGNativeHelper ]");
        Assert.True(field.gameObject.activeInHierarchy);
        Assert.Equal("guest", field.text);
        Assert.Equal("User name", field.transform.Find("Placeholder").GetComponent<UnityEngine.UI.Text>().text);
        // Ending an edit calls the callback with the text.
        field.onEndEdit.Invoke("ann");
        Assert.Equal("ann", entered);
        Assert.Equal("Name ann", Status);

        // Tapping an open section again closes it; the billing log toggle reports its new state.
        Do("tap [ OGNativeHelper ]", "tap [ OGBilling ]", "tap Enable/Disable Logs");
        Assert.False(field.gameObject.activeSelf);
        Assert.Equal("OGBilling Log Enabled = True", Status);
        Do("call OGBackdoorPanelScript.Hide");
        Assert.False(panel.view.activeSelf);
        Assert.Contains("[OGBackdoor] Panel hidden", TestGame.Output);
    }

    /// <summary>
    /// A loopback HTTP server standing for the game's servers (WWW_HOST_MAP points their hosts at it): it answers
    /// the paths in Files (a path and body first, for a form's POST) and records each request as "METHOD path api_key=KEY body-or-Authorization".
    /// </summary>
    sealed class Loopback : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<string> requests = new List<string>();
        /// <summary>
        /// Looked up by Serve as path plus body, then by path alone; tests change it while the
        /// server runs, hence the lock in Serve.
        /// </summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        public Loopback()
        {
            // Port 0 makes the system pick a free port, which is read and the probe released so
            // HttpListener can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
            // The variable is process-wide, so the game's WWW sends these three hosts to this
            // server until Dispose clears it; AssemblyInfo turns off parallel test runs.
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", string.Join(",",
                new[] { "ogserver.example", "oganalytics.example", "geoip.maxmind.com" }.Select(h => h + "=127.0.0.1:" + port)));
        }

        /// <summary>
        /// A copy taken under the lock, since Serve adds requests from another thread.
        /// </summary>
        public List<string> Requests { get { lock (requests) return requests.ToList(); } }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose closes the listener, which ends the loop.
                try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                HttpListenerRequest request = context.Request;
                string body = new StreamReader(request.InputStream).ReadToEnd();
                // Recorded as method, path, the api_key header's value, then the Authorization
                // header if present, otherwise the body.
                lock (requests) requests.Add(request.HttpMethod + " " + request.Url.AbsolutePath + " api_key=" + request.Headers["api_key"] + " " + (request.Headers["Authorization"] ?? body));
                byte[] data;
                // The remote config POST first looks up "/api/v4/config
                // key=<sku>&environment=live"; other requests fall back to the bare path, and
                // neither found gives 404.
                lock (Files) if (!Files.TryGetValue(request.Url.AbsolutePath + " " + body, out data) && !Files.TryGetValue(request.Url.AbsolutePath, out data)) data = null;
                if (data == null) context.Response.StatusCode = 404;
                else context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Clearing the map makes later requests to these hosts fail as not reachable.
            Environment.SetEnvironmentVariable("WWW_HOST_MAP", null);
            listener.Close();
        }
    }
}
