/// <summary>
/// Holds the remote config. It starts with RemoteConfig's local defaults; SetConfig puts a
/// refreshed config in place and tells the listeners whether its version is new.
/// </summary>
public class OGRemoteConfig
{
    public delegate void OnRemoteConfigRefreshedDelegate(bool isNewVersion);

    public OnRemoteConfigRefreshedDelegate onRemoteConfigRefreshedDelegate;

    public RemoteConfig Config { get; private set; }

    public OGRemoteConfig()
    {
        Config = new RemoteConfig();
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
