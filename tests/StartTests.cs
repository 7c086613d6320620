/*
 * Checks that a first start writes a default save to disk, and that a value saved explicitly
 * survives a restart on the same folder.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootWritesANewSaveWithItsDefaultsAndReadsItBack()
    {
        TestGame.Start();
        GameDb saved = TestGame.OnDisk<GameDb>();
        Assert.True(saved.isVirginDb);
        Assert.Equal(6, saved.ExtraRivalCount);

        TestGame.Save.OutterStageOrder = 7;
        // Boot starts a new process on the same folder, so only what is written to disk here
        // survives.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        TestGame.Boot();
        Assert.Equal(7, TestGame.Save.OutterStageOrder);
    }
}
