using System;

/// <summary>
/// OGStats' save: when the app was first active and the app time counted so far.
/// </summary>
[Serializable]
public class OGStatsDb {
    public DateTime dateTimeFirstActive;
    public float accumAppTimeInSeconds;
}
