/// <summary>
/// One stage's analytics record, kept in GameDb.StageModeAnalyticsDataList and uploaded as is.
/// </summary>
[System.Serializable]
public class StageModeAnalyticData {
}
