/*
 * Serializable level settings: one LevelDataObj per stage, plus a single shared set of rubber-band
 * thresholds. Each entry holds a stage order, a goal, six group probabilities, three frame
 * intervals, an enemy name and a relax index.
 */
using System.Collections.Generic;
[System.Serializable]
public class LevelDatas {
    public List<LevelDataObj> LevelDataList = new List<LevelDataObj>();
    public RubberBandDataObj RubberBandData = new RubberBandDataObj();

    [System.Serializable]
    public class LevelDataObj {
        public int StageOrder = 1;
        public int Goal = 10;

        /// <summary>
        /// A new entry starts with GroupEasyProb at 100 and the other five group probabilities at
        /// 0.
        /// </summary>
        public float GroupEasyProb = 100f;
        public float GroupNormalProb;
        public float GroupMiddleProb;
        public float GroupHardProb;
        public float GroupExpertProb;
        public float GroupExtremeProb;

        public float EnemySideFrameInterval;
        public float MiddleFrameInterval;
        public float PlayerSideFrameInterval;
        public string EnemyName = string.Empty;
        public int RelaxIndex;
    }

    [System.Serializable]
    public class RubberBandDataObj {
        public float TooHardThresHold;
        public float TooHardSlope;
        public float TooHardUpperBound;
    }
}
