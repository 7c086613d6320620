/// <summary>
/// What this device keeps about one cross-sell app: its status, views, clicks and cached image.
/// </summary>
[System.Serializable]
public class CsAppData {
    public string sku;
    public CsAppStatus status = CsAppStatus.NotDownloaded;
    public int impressionCount;
    public int currentRotationLimit;
    public int clickCount;
    public string fullAdFilename;
    public string fullAdHash;
}
