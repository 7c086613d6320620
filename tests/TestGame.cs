using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the host example does, on a fresh persistent folder; a save prepared by the
/// test (later stages, flags) is written there first. What the game prints is kept in Output.
/// </summary>
public static class TestGame
{
    static StringWriter output;

    public static Host Start(Action<GameDb> prepareSave = null, bool firstFrame = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pingpong-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        output = new StringWriter();
        Console.SetOut(output);
        if (prepareSave != null)
        {
            GameDb db = new GameDb();
            prepareSave(db);
            File.WriteAllText(Path.Combine(dir, "GameDb.json"), JsonUtility.ToJson(db));
        }
        return Boot(firstFrame);
    }

    /// <summary>
    /// Starts from a save at this rival stage, past the tutorial and the rule pop-ups.
    /// </summary>
    public static Host StartAt(int stage, Action<GameDb> more = null)
    {
        return Start(db =>
        {
            db.isVirginDb = false;
            db.OutterStageOrder = stage;
            db.isTutorialPass = true;
            db.Tutorial_IsFirstPartPass = true;
            db.isWin3BallToPassShow = true;
            db.isWin5BallToPassShow = true;
            if (more != null)
            {
                more(db);
            }
        });
    }

    /// <summary>
    /// Starts the game again as a new app process (on a device with network) on the same folder;
    /// without the first frame, only the GameMgr object is made (its Awake has run).
    /// </summary>
    public static Host Boot(bool firstFrame = true)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The billing store of an earlier process is gone.
        typeof(OGBilling).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host host = new Host();
        if (firstFrame) host.Start();
        else new GameObject("GameMgr").AddComponent<GameMgr>();
        return host;
    }

    public static GameDb Save
    {
        get { return TechMgr.Datastore.GameDb; }
    }

    public static string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>
    /// A save file as it is on disk in the persistent folder.
    /// </summary>
    public static T OnDisk<T>(string file = "GameDb.json")
    {
        return JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Application.persistentDataPath, file)));
    }

    /// <summary>
    /// Waits in small steps, as a player watches the screen, until the condition holds or the time is up.
    /// </summary>
    public static bool WaitUntil(this Host host, Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            if (condition()) return true;
            host.Do("wait 0.05");
        }
        return condition();
    }

    /// <summary>
    /// Waits for Core's hit window and swings toward the ball (or away from it).
    /// </summary>
    public static void Swing(this Host host, string scene, Core core, bool wrongSide = false)
    {
        Assert.True(host.WaitUntil(() => core.IsAbleToHitBack && !core.IsInSwingColddown));
        host.Do("call " + scene + ((core.ManAHitPos == "A1") != wrongSide ? ".GoLeft" : ".GoRight"));
    }

    /// <summary>
    /// Returns the ball and waits until it comes back or the rival misses it.
    /// </summary>
    public static void ReturnBall(this Host host, string scene, Core core)
    {
        host.Swing(scene, core);
        Assert.True(host.WaitUntil(() => core.SequenceState == Core.SequenceStates.To, 1f));
        Assert.True(host.WaitUntil(() => core.SequenceState != Core.SequenceStates.To, 2f));
    }
}
