using System.Collections.Generic;
using UnityEngine;

public class RelationshipManager : MonoBehaviour
{
    public Dictionary<string, List<Relation>> listOfRelations = new Dictionary<string, List<Relation>>();
    public RelationshipList relationshipList;

    /// <summary>
    /// Adds an empty one-way relation from A to B if none exists; an existing one is left
    /// untouched.
    /// </summary>
    public void SearchForRelation(Identity characterA, Identity characterB) // A relation between a (searchingCharacter) and b (target)
    {
        string a = characterA.UID;
        string b = characterB.UID;
        // Always false, so both branches below do the same thing.
        bool isSymmetrical = false; // This field is only here to set symmetrical relationships up in the future

        //See if characterA exists in dictionary
        if (listOfRelations.ContainsKey(a))
        {
            foreach (Relation entry in listOfRelations[a])
            {
                if (entry.character == b) // characterB exists in relation to characterA
                {
                    return; // A relationship already exists, don't overwrite it
                }
            }
            // characterA exists but not characterB
            if (isSymmetrical) // Currently not implemented until there is a need for it
            {

                listOfRelations[a].Add(new Relation(a, b));
            }
            else
            {
                listOfRelations[a].Add(new Relation(a, b));
            }
        }
        else // characterA not in dictionary
        {
            List<Relation> newRelation = new List<Relation>();
            if (isSymmetrical)
            {
                newRelation.Add(new Relation(a, b));
            }
            else
            {
                newRelation.Add(new Relation(a, b));
            }
            listOfRelations.Add(a, newRelation);
        }
    }

    public Relation GetRelationship(Identity characterA, Identity characterB)
    {
        string a = characterA.UID;
        string b = characterB.UID;

        //Return relationship between entities
        foreach (Relation relation in listOfRelations[a])
        {
            if (relation.character == b)
            {
                return relation;
            }
        }

        return null;
    }

    public Relation GetRelationshipWithPlayer(string charA)
    {
        GameObject[] characters = GameObject.FindGameObjectsWithTag("Character");

        foreach (GameObject character in characters)
        {
            Identity thisChar = character.GetComponent<Identity>();
            // Returns A's relation to the first player character found with one.
            if (thisChar.playerStatus != Identity.PlayerStatuses.NPC)
            {
                foreach (Relation relation in listOfRelations[charA])
                {
                    if (relation.character == thisChar.UID)
                    {
                        return relation;
                    }
                }
            }
        }

        return null;
    }

    public void UpdateRelationship(Relation relation, Identity characterA)
    {
        string a = characterA.UID;
        // At most one tier is gained per call, even if the meter exceeds several targets.
        if (relation.relationshipMeter >= relation.meterTarget)
        {
            relation.relationshipMeter -= relation.meterTarget;
            relation.relationshipTier += 1;

            // Targets step 1, 10, 50, 200, 500, then int.MaxValue; e.g. a meter of 12 at target 10
            // becomes 2 with target 50.
            switch (relation.meterTarget)
            {
                case 1:
                    relation.meterTarget = 10;
                    break;
                case 10:
                    relation.meterTarget = 50;
                    break;
                case 50:
                    relation.meterTarget = 200;
                    break;
                case 200:
                    relation.meterTarget = 500;
                    break;
                case 500:
                    relation.meterTarget = int.MaxValue;
                    break;
                default:
                    break;
            }
        }

        // Replace relation with new one
        int i = 0;
        // If no entry matches, i equals the count and RemoveAt throws.
        foreach (Relation line in listOfRelations[a])
        {
            if (line.character == relation.character)
            {
                break;
            }
            i++;
        }
        listOfRelations[a].RemoveAt(i);
        listOfRelations[a].Insert(i, relation);

        // Each update is filed and saved at once.
        relationshipList.FileRelationData(relation);
        relationshipList.SaveList();
    }
}
