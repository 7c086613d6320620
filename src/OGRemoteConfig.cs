using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the remote config. It starts with RemoteConfig's local defaults and fetches the remote
/// one once at boot; SetConfig puts a refreshed config in place and tells the listeners whether
/// its version is new.
/// </summary>
public class OGRemoteConfig : MonoBehaviour
{
    public delegate void OnRemoteConfigRefreshedDelegate(bool isNewVersion);

    public OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate;

    public RemoteConfig Config { get; private set; } = new RemoteConfig();

    private void Start()
    {
        StartCoroutine(FetchConfig());
    }

    /// <summary>
    /// Asks the OG server for this game's config the way OGCrossSell asks for its own; an answer
    /// that fails or does not read as a RemoteConfig keeps the local defaults.
    /// </summary>
    private IEnumerator FetchConfig()
    {
        WWWForm form = new WWWForm();
        form.AddField("key", OGKey.OGRemoteSku);
        form.AddField("environment", OGCrossSell.EnvironmentLive);
        Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
        headers.Add("api_key", OGKey.OGServerApiKey);
        using (WWW www = new WWW(OGKey.OGRemoteServerPath + "/config", form.data, headers))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("[OGRemoteConfig] Fetch failed, the local config stays: " + www.error);
                yield break;
            }
            RemoteConfig config;
            try
            {
                config = (RemoteConfig)new XmlSerializer(typeof(RemoteConfig)).Deserialize(new StringReader(www.text));
            }
            catch (Exception e)
            {
                Debug.LogWarning("[OGRemoteConfig] Unreadable config, the local config stays: " + e.Message);
                yield break;
            }
            config.ConfigSource = "remote";
            Debug.Log("[OGRemoteConfig] Remote config version " + config.ConfigVersion + " in use");
            SetConfig(config);
        }
    }

    public void SetConfig(RemoteConfig config)
    {
        bool isNewVersion = config.ConfigVersion != Config.ConfigVersion;
        Config = config;
        if (onRemoteConfigRefreshedDelegate != null)
        {
            onRemoteConfigRefreshedDelegate(isNewVersion);
        }
    }
}
