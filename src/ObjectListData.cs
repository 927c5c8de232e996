/*
 * Serializable container pairing a realm name with object state entries for SaveSystem.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectListData
{
    public string realmName;
    public List<ObjectStateData> objectListData;
}
