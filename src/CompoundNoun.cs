/*
 * Serializable record of a noun string with two flags, prefixCompound and suffixCompound.
 */
using UnityEngine;
using UnityEngine.UIElements;

[System.Serializable]
public class CompoundNoun
{
    public string noun;
    public bool prefixCompound;
    public bool suffixCompound;
}
