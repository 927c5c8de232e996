/*
 * Serializable record of one scene object's name and enabled flag.
 */
using UnityEngine;

[System.Serializable]
public class ObjectStateData
{
    public string objectName;
    public bool isEnabled;
}
