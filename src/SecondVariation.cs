using System.Collections.Generic;

/// <summary>
/// A speed pattern laid over a FirstVariation round by round; it repeats when shorter.
/// </summary>
[System.Serializable]
public class SecondVariation {
    public List<MovementType> MovementTypes = new List<MovementType>();
    public List<SpeedType> SpeedTypes = new List<SpeedType>();
}
