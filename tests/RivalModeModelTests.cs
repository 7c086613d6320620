using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The level model as the rally scenes use it. The group checks rest on GroupJson's layout: the
/// Easy group plays plain rounds only, every other group puts a Slow or impulse round in each
/// four-round pattern, and Normal's patterns hold a Slow round and no impulse.
/// </summary>
public class RivalModeModelTests
{
    static RivalModeModel NewModel()
    {
        Engine.Reset();
        Random.InitState(7);
        RivalModeModel model = new GameObject("Model").AddComponent<RivalModeModel>();
        model.Init();
        return model;
    }

    static LevelDatas.LevelDataObj Row(int index)
    {
        return JsonUtility.FromJson<LevelDatas>(Resources.Load<TextAsset>("LevelDatas").text).LevelDataList[index];
    }

    static bool IsPlain(RoundData round)
    {
        return round.MovementType == MovementType.Fast && round.SpeedType == SpeedType.Nothing;
    }

    static List<RoundData> FirstGroup(RivalModeModel model)
    {
        model.RemakeLevelGroupSequence();
        List<RoundData> rounds = new List<RoundData>();
        for (int cnt = 1; cnt <= 4; cnt++)
        {
            rounds.Add(model.Level_GetRoundDataAndDelete(cnt));
        }
        return rounds;
    }

    [Fact]
    public void LevelGoalAndRoundsFollowTheDataRow()
    {
        RivalModeModel model = NewModel();
        // Rival stage entry, a won point, tournament, Eyesight's levels.
        foreach (int index in new[] { 1, 12, 46, 55, 75, 3, 53, 70 })
        {
            model.LoadLevelProb(index);
            LevelDatas.LevelDataObj row = Row(index);
            Assert.Equal(row.Goal, model.Level_Goal());
            Assert.Equal(row.MiddleFrameInterval, model.middleFrameInterval);
            Assert.Equal(row.PlayerSideFrameInterval, model.playerSideFrameInterval);

            // A point as the scenes play it: after each return the next round is peeked, then
            // handed out, until the goal return.
            for (int roundCount = 1; roundCount <= model.Level_Goal(); roundCount++)
            {
                RoundData next = model.Level_GetNextRoundData();
                Assert.NotNull(next);
                if (roundCount < model.Level_Goal())
                {
                    Assert.Same(next, model.Level_GetRoundDataAndDelete(roundCount));
                }
            }
        }
    }

    [Fact]
    public void GroupDrawHonoursTheRowWeights()
    {
        RivalModeModel model = NewModel();

        model.LoadLevelProb(0);
        for (int cnt = 0; cnt < 200; cnt++)
        {
            Assert.All(FirstGroup(model), round => Assert.True(IsPlain(round)));
        }

        model.LoadLevelProb(45);
        Assert.Equal(0f, Row(45).GroupEasyProb);
        for (int cnt = 0; cnt < 200; cnt++)
        {
            Assert.Contains(FirstGroup(model), round => !IsPlain(round));
        }

        // Stage 1 mixes Easy and Normal; the Normal share follows the weights.
        model.LoadLevelProb(5);
        LevelDatas.LevelDataObj row = Row(5);
        int normal = 0;
        for (int cnt = 0; cnt < 1000; cnt++)
        {
            if (FirstGroup(model).Exists(round => round.MovementType == MovementType.Slow))
            {
                normal++;
            }
        }
        float expected = row.GroupNormalProb / (row.GroupEasyProb + row.GroupNormalProb);
        Assert.InRange(normal / 1000f, expected - 0.05f, expected + 0.05f);
    }

    [Fact]
    public void EndlessBallListNeverRunsOutAndKeepsTheLevel()
    {
        RivalModeModel model = NewModel();
        float middle = model.middleFrameInterval;
        model.Endless_MakeBallList();
        Assert.Equal(middle, model.middleFrameInterval);

        int plain = 0;
        for (int roundCount = 0; roundCount < 200; roundCount++)
        {
            RoundData next = model.Endless_GetNextRoundData();
            Assert.Same(next, model.Endless_GetRoundDataAndDelete(roundCount % 16));
            if (IsPlain(next))
            {
                plain++;
            }
        }
        // The endless row has no Easy or Normal weight, so slow and impulse balls come along.
        Assert.InRange(plain, 1, 199);

        RoundData old = model.Endless_GetNextRoundData();
        model.Endless_MakeBallList();
        Assert.NotSame(old, model.Endless_GetNextRoundData());
    }
}
