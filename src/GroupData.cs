/*
 * Serializable pair of lists holding a group's FirstVariation and SecondVariation entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class GroupData {
    public List<FirstVariation> FirstVariation = new List<FirstVariation>();
    public List<SecondVariation> SecondVariation = new List<SecondVariation>();
}
