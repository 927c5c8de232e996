/*
 * Serializable save record pairing a realm name with its relationship entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class RelationshipListData
{
    public string realmName;
    public List<RelationData> relationshipList = new List<RelationData>();
}
