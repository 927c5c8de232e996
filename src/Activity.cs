/*
 * Serializable record of one activity kind from a fixed enum, plus whether interruption may pause
 * it.
 */
using UnityEngine;

[System.Serializable]
public class Activity
{
    public enum activities
    {
        sitting,
        reading,
        lyingDown,
        startingFire,
        fishing
    }
    public activities activity;
    public bool canInterrupt;
}
