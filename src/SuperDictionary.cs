/*
 * Serializable pair of strings, a name and its data, editable as one Inspector entry.
 */
using UnityEngine;

[System.Serializable]
public class SuperDictionary
{
    public string variableName;
    public string variableData;
}
