using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level model of the rally scenes. A level is one LevelDatas row: Goal is the number of player
/// returns that win the point, the frame intervals set the ball speed, and the six group weights
/// pick the GroupJson groups whose GroupData variations become the rounds. Rounds are handed out
/// in order and removed as they are played; the list refills when it runs out.
/// </summary>
public class RivalModeModel : MonoBehaviour
{
    public float middleFrameInterval = 0.023f;
    public float playerSideFrameInterval = 0.023f;

    /// <summary>
    /// Rival ladder at 0-9, tournament at 10-15; other indexes get a blank rival.
    /// </summary>
    public List<RivalData> RivalDatas = new List<RivalData> {
        new RivalData{EnemyName="Tommy", BackTextInMenu="#10", SpriteIndex=0},
        new RivalData{EnemyName="Lily", BackTextInMenu="#9", SpriteIndex=1},
        new RivalData{EnemyName="Max", BackTextInMenu="#8", SpriteIndex=2},
        new RivalData{EnemyName="Nina", BackTextInMenu="#7", SpriteIndex=3},
        new RivalData{EnemyName="Leo", BackTextInMenu="#6", SpriteIndex=4},
        new RivalData{EnemyName="Mia", BackTextInMenu="#5", SpriteIndex=5},
        new RivalData{EnemyName="Kenji", BackTextInMenu="#4", SpriteIndex=6},
        new RivalData{EnemyName="Olga", BackTextInMenu="#3", SpriteIndex=7},
        new RivalData{EnemyName="Victor", BackTextInMenu="#2", SpriteIndex=8},
        new RivalData{EnemyName="The Champion", BackTextInMenu="#1", SpriteIndex=9},
        new RivalData{EnemyName="Hugo", BackTextInMenu="ROUND 1", SpriteIndex=10},
        new RivalData{EnemyName="Sara", BackTextInMenu="ROUND 2", SpriteIndex=11},
        new RivalData{EnemyName="Ivan", BackTextInMenu="ROUND 3", SpriteIndex=12},
        new RivalData{EnemyName="Yuki", BackTextInMenu="QUARTER-FINAL", SpriteIndex=13},
        new RivalData{EnemyName="Diego", BackTextInMenu="SEMI-FINAL", SpriteIndex=14},
        new RivalData{EnemyName="The Legend", BackTextInMenu="FINAL", SpriteIndex=15},
    };

    public string[] RivalWinWord = { "Too easy!", "Is that all?", "Come back stronger!", "Better luck next time!" };

    /// <summary>
    /// The endless ball list is drawn with this row's weights, the top level of the endless modes.
    /// </summary>
    const int EndlessLevelIndex = 70;
    const int EndlessBallCount = 16;
    static readonly string[] GroupNames = { "Easy", "Normal", "Middle", "Hard", "Expert", "Extreme" };

    LevelDatas levelDatas;
    GroupJson groupJson;
    GroupData groupData;
    LevelDatas.LevelDataObj curLevel;
    List<RoundData> levelRounds = new List<RoundData>();
    List<RoundData> endlessRounds = new List<RoundData>();

    /// <summary>
    /// Reads the data files once, empties both round lists and leaves the model on row 0.
    /// </summary>
    public void Init()
    {
        endlessRounds.Clear();
        LoadLevelProb(0);
    }

    /// <summary>
    /// Makes row index (clamped to the table) the current level and draws its rounds.
    /// </summary>
    public void LoadLevelProb(int index)
    {
        LoadData();
        curLevel = levelDatas.LevelDataList[Mathf.Clamp(index, 0, levelDatas.LevelDataList.Count - 1)];
        middleFrameInterval = curLevel.MiddleFrameInterval;
        playerSideFrameInterval = curLevel.PlayerSideFrameInterval;
        RemakeLevelGroupSequence();
    }

    public int Level_Goal()
    {
        return curLevel.Goal;
    }

    /// <summary>
    /// Draws the current level's rounds anew, at least Goal of them.
    /// </summary>
    public void RemakeLevelGroupSequence()
    {
        levelRounds.Clear();
        while (levelRounds.Count < curLevel.Goal)
        {
            AddGroupRounds(levelRounds, curLevel);
        }
    }

    /// <summary>
    /// The round that Level_GetRoundDataAndDelete hands out next.
    /// </summary>
    public RoundData Level_GetNextRoundData()
    {
        return NextRound(levelRounds, curLevel, false);
    }

    /// <summary>
    /// Hands out the next round of the point (roundCount is its number there) and removes it.
    /// </summary>
    public RoundData Level_GetRoundDataAndDelete(int roundCount)
    {
        return NextRound(levelRounds, curLevel, true);
    }

    /// <summary>
    /// Draws a fresh endless ball list with the endless row's weights; the current level is kept.
    /// </summary>
    public void Endless_MakeBallList()
    {
        LoadData();
        endlessRounds.Clear();
        while (endlessRounds.Count < EndlessBallCount)
        {
            AddGroupRounds(endlessRounds, EndlessLevel());
        }
    }

    public RoundData Endless_GetNextRoundData()
    {
        return NextRound(endlessRounds, EndlessLevel(), false);
    }

    public RoundData Endless_GetRoundDataAndDelete(int roundCount)
    {
        return NextRound(endlessRounds, EndlessLevel(), true);
    }

    public RivalData GetRivalData(int index)
    {
        if (index < 0 || index >= RivalDatas.Count)
        {
            return new RivalData();
        }
        return RivalDatas[index];
    }

    void LoadData()
    {
        if (levelDatas == null)
        {
            levelDatas = JsonUtility.FromJson<LevelDatas>(Resources.Load<TextAsset>("LevelDatas").text);
            groupJson = JsonUtility.FromJson<GroupJson>(Resources.Load<TextAsset>("GroupJson").text);
            groupData = JsonUtility.FromJson<GroupData>(Resources.Load<TextAsset>("GroupData").text);
        }
    }

    LevelDatas.LevelDataObj EndlessLevel()
    {
        return levelDatas.LevelDataList[EndlessLevelIndex];
    }

    RoundData NextRound(List<RoundData> rounds, LevelDatas.LevelDataObj level, bool remove)
    {
        while (rounds.Count == 0)
        {
            AddGroupRounds(rounds, level);
        }
        RoundData round = rounds[0];
        if (remove)
        {
            rounds.RemoveAt(0);
        }
        return round;
    }

    /// <summary>
    /// Picks a group by the row's weights, then one of its side patterns and one of its speed
    /// patterns, and appends their rounds.
    /// </summary>
    void AddGroupRounds(List<RoundData> rounds, LevelDatas.LevelDataObj level)
    {
        float[] probs = { level.GroupEasyProb, level.GroupNormalProb, level.GroupMiddleProb, level.GroupHardProb, level.GroupExpertProb, level.GroupExtremeProb };
        float total = 0f;
        foreach (float prob in probs)
        {
            total += prob;
        }
        // Walks the weights; a pick at the very top falls to the last group with a weight.
        float pick = Random.Range(0f, total);
        int groupIndex = 0;
        for (int cnt = 0; cnt < probs.Length; cnt++)
        {
            if (probs[cnt] <= 0f)
            {
                continue;
            }
            groupIndex = cnt;
            if (pick < probs[cnt])
            {
                break;
            }
            pick -= probs[cnt];
        }
        GroupJson.GroupJsonObjs group = groupJson.GroupJsonLists.Find(x => x.GroupName == GroupNames[groupIndex]);

        FirstVariation sides = groupData.FirstVariation[group.FirstVariationIndexs[Random.Range(0, group.FirstVariationIndexs.Count)]];
        SecondVariation speeds = groupData.SecondVariation[group.SecondVariationIndexs[Random.Range(0, group.SecondVariationIndexs.Count)]];
        for (int cnt = 0; cnt < sides.IsFromLeft.Count; cnt++)
        {
            rounds.Add(new RoundData
            {
                IsFromLeft = sides.IsFromLeft[cnt],
                MovementType = speeds.MovementTypes[cnt % speeds.MovementTypes.Count],
                SpeedType = speeds.SpeedTypes[cnt % speeds.SpeedTypes.Count]
            });
        }
    }
}
