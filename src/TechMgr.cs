using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tech layer: the modules and plug-ins the game reaches as TechMgr.X. GameMgr boots it once
/// and forwards app pause and resume to it.
/// </summary>
public static class TechMgr
{
    private static List<BasePlugin> plugins = new List<BasePlugin>();

    public static IOGAd Ad { get; private set; }
    public static IOGNativeHelper NativeHelper { get; private set; }
    public static OGDatastore Datastore { get; private set; }
    public static OGRemoteConfig Remote { get; private set; }
    public static OGBackdoor Backdoor { get; private set; }
    public static OGAnalytics Analytics { get; private set; }
    public static OGStats Stats { get; private set; }
    public static OGGeoip Geoip { get; private set; }
    public static OGRateUs RateUs { get; private set; }

    /// <summary>
    /// Loads the save (a new one with its defaults is written at once), sets up the modules on a
    /// "TechMgr" object under parent (the remote config is fetched on the first frame), then adds
    /// the plug-ins, each on its own child object, and runs each one's Init and _RegisterBackdoor
    /// in turn.
    /// </summary>
    public static void Boot(Transform parent)
    {
        GameObject techObj = new GameObject("TechMgr");
        techObj.transform.SetParent(parent, false);

        Datastore = new OGDatastore();
        Datastore.SaveGameDbToDiskIfOk();
        Remote = techObj.AddComponent<OGRemoteConfig>();
        Backdoor = new OGBackdoor(techObj.transform);
        Stats = new OGStats();
        Analytics = techObj.AddComponent<OGAnalytics>();
        Geoip = techObj.AddComponent<OGGeoip>();
        RateUs = new OGRateUs();

        plugins.Clear();
        Ad = AddPlugin<OGAd>(techObj);
        AddPlugin<OGBilling>(techObj);
        AddPlugin<OGCrossSell>(techObj);
        AddPlugin<OGGoogleAnalytics>(techObj);
        NativeHelper = AddPlugin<OGNativeHelper>(techObj);

        foreach (BasePlugin plugin in plugins)
        {
            plugin.Init();
            plugin._RegisterBackdoor();
        }
    }

    public static void OnApplicationPause(bool pauseStatus)
    {
        foreach (BasePlugin plugin in plugins)
        {
            plugin._OnApplicationPause(pauseStatus);
        }
        Stats.OnApplicationPause(pauseStatus);
        if (pauseStatus)
        {
            Datastore.SaveAllModelsToDisk();
        }
    }

    private static T AddPlugin<T>(GameObject techObj) where T : BasePlugin
    {
        GameObject gobj = new GameObject(typeof(T).Name);
        gobj.transform.SetParent(techObj.transform, false);
        T plugin = gobj.AddComponent<T>();
        plugins.Add(plugin);
        return plugin;
    }
}
