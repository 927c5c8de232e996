/*
 * Serializable form of a quest: giver, quester, status, behaviour blocker and goals. QuestList
 * builds it from a Quest and turns it back into one on load.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestData 
{
    public string questName;
    public string questGiver;
    public string questerName;
    public bool playerQuester;
    public bool isUniversal;

    public enum behaviourBlockers 
    {
        doNotBlockInvisibleBehaviour,
        blockIfInProgress,
        blockIfIncomplete,
    }

    public behaviourBlockers behaviourBlock;

    public enum questStatuses 
    {
        readyToGive,
        inProgress,
        completed,
        discussed,

    }

    public questStatuses questStatus;

    public List<QuestGoalData> primaryGoals;
    public List<QuestGoalData> optionalGoals;
}
