/*
 * Holds a quest's data: who gives it and who does it, its status, whether it blocks a character's
 * invisible behaviours, and its primary and optional goals. CheckQuestCompletion marks the quest
 * completed once every primary goal is Complete or Discussed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Quest
{
    #region Dev Variables
    public string questName;
    public string questGiver;

    public string quester; //UID binding
    public bool playerQuester;

    [Tooltip("Will prevent character from running their invisible behaviours if this quest condition is true.")]
    public behaviourBlockers behaviourBlock;

    [Tooltip("Ready to Give: ready to hand off to a character for them to complete. In Progress: a character is working on it.")]
    public questStatuses questStatus;

    public List<QuestGoal> primaryGoals; //These are required for quest completion
    public List<QuestGoal> optionalGoals;
    #endregion

    /// <summary>
    /// Copies fields into a new Quest, but quester and playerQuester stay at their defaults, and
    /// both goal lists are the same list objects, so goal changes show in both quests.
    /// </summary>
    public Quest Clone()
    {
        return new Quest
        {
            questName = this.questName,
            questGiver = this.questGiver,
            behaviourBlock = this.behaviourBlock,
            questStatus = this.questStatus,
            primaryGoals = this.primaryGoals,
            optionalGoals = this.optionalGoals
        };
    }

    #region Quest Checks
    public bool CheckQuestCompletion()
    {
        // An empty primaryGoals list passes this loop, so the quest is marked completed at once.
        for(int x = 0; x < primaryGoals.Count; x++)
        {
            if(primaryGoals[x].goalStatus != QuestGoal.GoalStatuses.Complete && primaryGoals[x].goalStatus != QuestGoal.GoalStatuses.Discussed)
            {
                return false; //Bail if a goal is incomplete
            }
        }
        questStatus = Quest.questStatuses.completed;
        return true;
        
    }
    #endregion

    #region Enums
    public enum questStatuses
    {
        readyToGive,
        inProgress,
        completed,
        discussed,
    }
    public enum behaviourBlockers
    {
        doNotBlockInvisibleBehaviour,
        blockIfInProgress,
        blockIfIncomplete,
    }
    #endregion Enums
}
