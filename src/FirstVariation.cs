using System.Collections.Generic;

/// <summary>
/// A side pattern: one entry per round, true when the rival plays to the player's left.
/// </summary>
[System.Serializable]
public class FirstVariation {
    public List<bool> IsFromLeft = new List<bool>();
}
