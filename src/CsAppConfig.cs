/// <summary>
/// One app of the downloaded cross-sell config (a csAppConfig element).
/// </summary>
[System.Serializable]
public class CsAppConfig {
    public string sku;
    public string appTitle;
    public string itunesAppId;
    public string androidPackage;
    public string deepLinkScheme;
    public string deepLinkSchemeIOS9Index;
    public int rotationLimit;
    public string fullAdPortraitUrl;
    public string fullAdPortraitHash;
    public string fullAdLandscapeUrl;
    public string fullAdLandscapeHash;
}
