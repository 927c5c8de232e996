/*
 * Serializable snapshot of one character: identity fields, numeric part IDs, three-float RGB
 * colours, colour locks, voice pitch, a version stamp and a player status, filled from and written
 * back to live characters by CharacterList.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterData
{
    public string charName;
    public string lastName;
    public string UID;
    public bool isMale;

    public int chestID = 1;
    public int maneID;
    public int sideManeID;
    public int beardID;
    public int mustacheID;
    public int tailID;
    public int lashesID = 1;
    public int headID;
    public int voiceID;
    public int chatMarkID;

    /// <summary>
    /// Each colour holds red, green and blue at indices 0 to 2 with no alpha, and CharacterList
    /// reads and writes exactly these three slots.
    /// </summary>
    public float[] coatColor = new float[] { 1f, 0.82f, 0.82f };
    public float[] maneColor = new float[] { 0.98f, 0.356f, 0.725f };
    public float[] sideManeColor = new float[] { 0.98f, 0.356f, 0.725f };
    public float[] beardColor = new float[] { 1f, 1f, 1f };
    public float[] mustacheColor = new float[] { 1f, 1f, 1f };
    public float[] irisColor = new float[] { .75f, .75f, .75f };
    public float[] tailColor = new float[] { 0.98f, 0.356f, 0.725f };
    public float[] primaryHighlight = new float[] { 1f, 1f, 1f };
    public float[] secondaryHighlight = new float[] { 1f, 1f, 1f };

    public List<SuperDictionary> colorLocks = new List<SuperDictionary>();
    
    public float voicePitch = 1.625f;

    /// <summary>
    /// Set to Realm.instance.version on save; entries stamped lower are upgraded on load.
    /// </summary>
    public float versionStamp;

    public enum PlayerStatuses 
    {
        NPC,
        PlayerControlled,
        ActivePlayer,
    }

    public PlayerStatuses playerStatus;
}
