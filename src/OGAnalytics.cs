using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's own analytics: a user id kept on the device, and uploads of the AnalyticsDB
/// snapshot to OGKey.OGAnalyticsUrl as remote config allows.
/// </summary>
public class OGAnalytics : MonoBehaviour
{
    public OGAnalyticsAutoDb m_autoDb;

    private float lastUploadTime = -1f;

    private void Awake()
    {
        m_autoDb = TechMgr.Datastore.GetModel<OGAnalyticsAutoDb>();
        if (string.IsNullOrEmpty(m_autoDb.userGuid))
        {
            m_autoDb.userGuid = Guid.NewGuid().ToString();
            m_autoDb.samplingRoll = UnityEngine.Random.value * 100f;
            TechMgr.Datastore.SaveModelToDisk<OGAnalyticsAutoDb>();
        }
    }

    /// <summary>
    /// Uploads unless remote config turns analytics off, disables this app version, the upload
    /// interval has not passed since the last upload, or this user is not in the sample.
    /// </summary>
    public void PostDataToServerIfOk()
    {
        RemoteConfig config = TechMgr.Remote.Config;
        if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalytics || !config.OGAnalyticsEnable)
        {
            return;
        }
        string disabledVersions = OGPlatform.IsIOS ? config.OGAnalyticsIOSDisableVersion : config.OGAnalyticsAndroidDisabledVersion;
        foreach (string version in disabledVersions.Trim('{', '}').Split(','))
        {
            if (version.Trim() == OGKey.AppVersion)
            {
                return;
            }
        }
        if (lastUploadTime >= 0f && Time.time - lastUploadTime < config.OGAnalyticsUploadIntervalInSeconds)
        {
            return;
        }
        if (config.OGAnalyticsEnableSampling && m_autoDb.samplingRoll >= config.OGAnalyticsSamplingProbability)
        {
            return;
        }

        lastUploadTime = Time.time;
        AnalyticsDB snapshot = new AnalyticsDB();
        snapshot.__UpdateCustomFieldsBeforeUploading();
        StartCoroutine(PostDataCoroutine(JsonUtility.ToJson(snapshot)));
    }

    private IEnumerator PostDataCoroutine(string json)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("api_key", OGKey.OGAnalyticsApiKey);
        using (WWW www = new WWW(OGKey.OGAnalyticsUrl, Encoding.UTF8.GetBytes(json), headers))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("[OGAnalytics] Upload failed: " + www.error);
            }
            else
            {
                Debug.Log("[OGAnalytics] Data uploaded");
            }
        }
    }
}
