using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The cross-sell config downloaded from the server as XML. Each crossPriority is
/// "key:sku1,sku2,..." with a priority key or "*".
/// </summary>
[System.Serializable]
public class OGCrossSellConfig {
    public string configSource;
    public int configVersion;

    [XmlArrayItem("crossPriority")]
    public List<string> crossPriorities = new List<string>();

    [XmlArrayItem("csAppConfig")]
    public List<CsAppConfig> appConfigs = new List<CsAppConfig>();
}
