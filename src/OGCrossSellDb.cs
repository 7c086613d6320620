using System.Collections.Generic;

/// <summary>
/// The cross-sell save: per-app data, the skus the user tapped yes on, and the remove-ad switch.
/// </summary>
[System.Serializable]
public class OGCrossSellDb {
    public int dbCrossSellDsVersion;
    public bool isDisableFullAd;
    public string clickedYesStrings = string.Empty;
    public List<CsAppData> appData = new List<CsAppData>();

    /// <summary>
    /// The layout version this code writes; older saves are stepped up to it on load.
    /// </summary>
    public int AppCrossSellDsVersion
    {
        get { return 3; }
    }
}
