/*
 * Serializable container pairing a realm name with its character entries, in the form SaveSystem
 * stores.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterListData 
{
    public string realmName;
    public List<CharacterData> characterList = new List<CharacterData>();
}
