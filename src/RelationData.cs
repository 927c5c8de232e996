using UnityEngine;

/// <summary>
/// Relationship between two characters, with a tier and a meter measured against meterTarget.
/// </summary>
[System.Serializable]
public class RelationData
{
    public string thisChar;
    public string otherChar;

    public enum relationshipTiers //Used to describe the context for how well two characters know each other
    {
        Stranger,
        Introduced,
        Acquaintance,
        Friend,
        CloseFriend,
        BestFriend,
    }

    public relationshipTiers relationshipTier;
    public int relationshipMeter;
    public int meterTarget; //The target for the meter goes here
}
