using System.Collections.Generic;

/// <summary>
/// Root of the tuner file; the field names must match the serialized data.
/// </summary>
[System.Serializable]
public class TunerDB { //local tuner db master
	public string tunerVersion;
	public string tunerName;
	
    public List<ABSet> ABSet;
}

/// <summary>
/// One named A/B variant with global values and a per-stage parameter list.
/// </summary>
[System.Serializable]
public class ABSet { //a-b set of tuner
    public string name;
    public string difficultyLevel;
    public string description;

    public GlobalParameters GlobalParameters;
    /// <summary>
    /// No initializer, so this stays null unless the loaded data provides it.
    /// </summary>
    public List<StageParameters> StageParameters;
}

[System.Serializable]
public class GlobalParameters { //global values of difficulty tuner
    public int value1;
    public int value2;
}

[System.Serializable]
public class StageParameters { //VALUE of difficulty per stage
    public int value1;
    public int value2;
    public int value3;
}
