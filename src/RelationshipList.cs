/*
 * Keeps a flat, serializable list of relationship records for the current realm and rebuilds the
 * RelationshipManager's per-character lookup from saved data. FileRelationData adds or updates the
 * record for a pair of characters given in either order. SaveList writes the list through
 * SaveSystem under the realm's name. LoadList appends the saved records and files each one twice
 * in the lookup, once under each character. DeleteList removes the save file and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelationshipList : MonoBehaviour
{
    public List<RelationData> relationList = new List<RelationData>();
    public RelationshipManager relationshipManager;

    public void FileRelationData(Relation relation)
    {
        // A pair matches in either direction, so A-B and B-A share one record, and a match has its
        // fields overwritten in this relation's direction.
        RelationData newRelData = relationList.Find(x => (x.thisChar == relation.thisCharacter && x.otherChar == relation.character) || (x.thisChar == relation.character && x.otherChar == relation.thisCharacter));

        if (newRelData == null)
        {
            newRelData = new RelationData();
            relationList.Add(FormatRelationData(newRelData, relation));
        }
        else
            FormatRelationData(newRelData, relation);
    }

    RelationData FormatRelationData(RelationData relData, Relation relation)
    {
        relData.thisChar = relation.thisCharacter;
        relData.otherChar = relation.character;
        // The tier is converted by its numeric value, so both tier enums must keep the same
        // underlying numbers.
        relData.relationshipTier = (RelationData.relationshipTiers)relation.relationshipTier;
        relData.relationshipMeter = relation.relationshipMeter;
        relData.meterTarget = relation.meterTarget;
        return relData;
    }

    Relation UnpackRelationData(RelationData relationData)
    {
        // Builds a fresh Relation from the stored pair, then copies the tier and meter values onto
        // it.
        Relation relation = new Relation(relationData.thisChar, relationData.otherChar);
        relation.relationshipTier = (Relation.relationshipTiers)relationData.relationshipTier;
        relation.relationshipMeter = relationData.relationshipMeter;
        relation.meterTarget = relationData.meterTarget;
        return relation;
    }

    public void SaveList()
    {
        RelationshipListData relList = new RelationshipListData();
        relList.realmName = Realm.instance.realmName;
        relList.relationshipList = relationList;
        SaveSystem.SaveRelationshipList(relList);
    }

    public void LoadList()
    {
        // A missing save returns null and leaves both the list and the lookup unchanged.
        RelationshipListData relList = SaveSystem.LoadRelationshipList(Realm.instance.realmName);
        if (relList != null)
        {
            // Nothing is cleared first, so each call appends to relationList and to the manager's
            // lookup.
            for (int i = 0; i < relList.relationshipList.Count; i++)
            {
                // Add to the relationship list in the same order as the save
                relationList.Add(relList.relationshipList[i]);

                // Unpack the relationship and make it fresh
                Relation relation = UnpackRelationData(relList.relationshipList[i]);

                // Add the relationship with both characters as the key in the listOfRelations dictionary
                for (int j = 0; j < 2; j++)
                {
                    string key;
                    if (j == 0)                   
                        key = relation.thisCharacter;                  
                    else                    
                        key = relation.character;

                    // The other character gets the same record mirrored, so it points back at the first.
                    if (j == 1)
                    {
                        // A second unpack makes the mirror a separate object from the one filed
                        // under thisCharacter. Example: a record for A→B is filed as A→B under A
                        // and as B→A under B.
                        Relation mirrorRelation = UnpackRelationData(relList.relationshipList[i]);
                        mirrorRelation.character = relation.thisCharacter;
                        mirrorRelation.thisCharacter = key;
                        relation = mirrorRelation;
                    }

                    if (relationshipManager.listOfRelations.ContainsKey(key))                    
                        relationshipManager.listOfRelations[key].Add(relation);                    
                    else
                    {
                        List<Relation> newRelList = new List<Relation>();
                        newRelList.Add(relation);
                        relationshipManager.listOfRelations.Add(key, newRelList);
                    }
                }
            }
        }
    }

    public void DeleteList()
    {
        // The file and the in-memory list are cleared, but the manager's lookup is left as it is.
        SaveSystem.DeleteData(Realm.instance.realmName, "Relationships");
        relationList.Clear();
    }
}
