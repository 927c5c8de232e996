/*
 * Serializable record pairing a CompoundNoun with one suffix from a fixed list and an
 * adjReplacesLastLetter flag.
 */
using UnityEngine;
using UnityEngine.UIElements;

[System.Serializable]
public class FlexibleNoun
{
    public enum Suffixes
    {
        y,
        by,
        ty,
        ly,
        ful,
        ie,
        ing
    }
    public CompoundNoun compoundNoun;
    public bool adjReplacesLastLetter;
    public Suffixes adjSuffix;
}
