using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the host example does, on a fresh persistent folder; a save prepared by the
/// test (later stages, flags) is written there first.
/// </summary>
public static class TestGame
{
    public static Host Start(Action<GameDb> prepareSave = null)
    {
        string dir = Path.Combine(Path.GetTempPath(), "pingpong-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        if (prepareSave != null)
        {
            GameDb db = new GameDb();
            prepareSave(db);
            File.WriteAllText(Path.Combine(dir, "GameDb.json"), JsonUtility.ToJson(db));
        }
        Host host = new Host();
        host.Start();
        return host;
    }

    public static GameDb Save
    {
        get { return TechMgr.Datastore.GameDb; }
    }
}
