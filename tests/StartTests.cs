using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static string NewPersistentFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pingpong-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    static void Boot()
    {
        Engine.Reset();
        new GameObject("GameMgr").AddComponent<GameMgr>();
        Engine.Step(3);
    }

    static T[] All<T>()
    {
        return Engine.Roots.SelectMany(root => root.GetComponentsInChildren<T>(true)).ToArray();
    }

    static Button ButtonLabelled(string label)
    {
        return All<Button>().Single(b => b.GetComponentInChildren<Text>().text == label);
    }

    [Fact]
    public void BootWritesANewSaveWithItsDefaultsAndReadsItBack()
    {
        string dir = NewPersistentFolder();
        Boot();
        string savePath = Path.Combine(dir, "GameDb.json");
        Assert.True(File.Exists(savePath));
        GameDb saved = JsonUtility.FromJson<GameDb>(File.ReadAllText(savePath));
        Assert.True(saved.isVirginDb);
        Assert.Equal(6, saved.ExtraRivalCount);

        TechMgr.Datastore.GameDb.OutterStageOrder = 7;
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        Boot();
        Assert.Equal(7, TechMgr.Datastore.GameDb.OutterStageOrder);
    }

    [Fact]
    public void DebugPanelTitleOpensItsSectionAndAButtonSetsTheStatus()
    {
        NewPersistentFolder();
        Boot();
        OGBackdoorPanelScript panel = All<OGBackdoorPanelScript>().Single();
        panel.Show();
        Button loadVideo = ButtonLabelled("Load Video");
        Assert.False(loadVideo.gameObject.activeSelf);

        All<OGBackdoorTitleScript>().Single(t => t.GetComponent<Text>().text == "[ OGAd ]").OnTitleClick();
        Assert.True(loadVideo.gameObject.activeInHierarchy);

        loadVideo.onClick.Invoke();
        Engine.Step(3);
        ButtonLabelled("Has Video").onClick.Invoke();
        Assert.Equal("Has Video True", panel.statusText.text);
    }
}
