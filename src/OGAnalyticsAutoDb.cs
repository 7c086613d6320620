/// <summary>
/// OGAnalytics' save: the user's id, the viral survey score (-1 until answered) and the user's
/// sampling roll (0 to 100, drawn once).
/// </summary>
[System.Serializable]
public class OGAnalyticsAutoDb {
    public string userGuid;
    public int viralSurveyScore = -1;
    public float samplingRoll;
}
