using System;
using UnityEngine;

/// <summary>
/// Usage stats: the first active date, and the time the app has been in the foreground, summed
/// across pauses and launches (saved with the other models on each pause, by TechMgr).
/// </summary>
public class OGStats
{
    public OGStatsDb db;

    private float sessionStartTime;
    private bool isPaused;

    public OGStats()
    {
        db = TechMgr.Datastore.GetModel<OGStatsDb>();
        if (db.dateTimeFirstActive == default(DateTime))
        {
            db.dateTimeFirstActive = DateTime.Now;
            TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
        }
        sessionStartTime = Time.time;
    }

    public float AccumAppTimeInSeconds
    {
        get { return db.accumAppTimeInSeconds + (isPaused ? 0f : Time.time - sessionStartTime); }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && !isPaused)
        {
            db.accumAppTimeInSeconds += Time.time - sessionStartTime;
            isPaused = true;
        }
        else if (!pauseStatus && isPaused)
        {
            sessionStartTime = Time.time;
            isPaused = false;
        }
    }
}
