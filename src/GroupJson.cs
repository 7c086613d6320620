/*
 * Serializable list of named groups, each referring to FirstVariation and SecondVariation entries
 * through integer index lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class GroupJson {
    public List<GroupJsonObjs> GroupJsonLists = new List<GroupJsonObjs>();

    [System.Serializable]
    public class GroupJsonObjs {
        public string GroupName = string.Empty;
        public List<int> FirstVariationIndexs = new List<int>();
        public List<int> SecondVariationIndexs = new List<int>();
    }
}
