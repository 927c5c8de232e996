/*
 * Serializable container pairing a realm name with quest records for SaveSystem.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestListData 
{
    public string realmName;
    public List<QuestData> questList = new List<QuestData>();
}
