/*
 * Holds one character's quests by state and drives their progress. GiveQuest moves a quest from
 * this giver's ready list into a receiver's log. There, InitializeQuest and InitializeGoal
 * activate the first goal, enable its props and flag its objective. UpdateQuestGoal changes a
 * goal's status and moves finished quests to completed. Each such change is filed into the scene's
 * "Quest List" and saved at once. The object needs an Identity component, which is read in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestLog : MonoBehaviour
{
    QuestList questList;
    Identity identity;
    public List<Quest> readyToGive;
    public List<Quest> inProgress;
    public List<Quest> completed;

    public List<Quest> failed;

    void Awake()
    {
        questList = GameObject.Find("Quest List").GetComponent<QuestList>();
        identity = this.GetComponent<Identity>();
    }
    /// <summary>
    /// Does nothing when the receiver already has a quest of that name in progress or completed.
    /// The same Quest object is added to the receiver and also stays in this log's readyToGive.
    /// </summary>
    public void GiveQuest(string questName, QuestLog recieversLog)
    {
        foreach (Quest quest in recieversLog.inProgress)
        {
            if (quest.questName == questName) { return; }
        }

        foreach (Quest quest in recieversLog.completed)
        {
            if (quest.questName == questName) { return; }
        }

        foreach (Quest quest in readyToGive)
        {
            if (quest.questName == questName)
            {
                // Any receiver that is not an NPC marks the quest as a player quest.
                if (recieversLog.GetComponent<Identity>().playerStatus != Identity.PlayerStatuses.NPC)
                {
                    quest.playerQuester = true;
                }

                // The giver is recorded by UID, as InitializeQuest records the quester.
                quest.questGiver = identity.UID;
                quest.questStatus = Quest.questStatuses.inProgress;
                recieversLog.inProgress.Add(quest);
                // The receiver, not the giver, initializes the quest, so the quester UID and goal
                // flags belong to the receiver.
                recieversLog.InitializeQuest(quest);
                questList.FileQuestData(quest);
                questList.SaveList();
                return;
            }
        }

        // Reached only when no ready quest has that name.
        Debug.LogWarning("Quest '" + questName + "' not found in " + gameObject.name + "'s log. Check your spelling.");
    }
    /// <summary>
    /// Needs at least one primary goal; an empty list throws when goal 0 is read.
    /// </summary>
    public void InitializeQuest(Quest quest)
    {
        quest.quester = identity.UID;

        // activate the first goal in an active quest

        QuestGoal goal = quest.primaryGoals[0];
        InitializeGoal(quest, goal);
    }

    public void InitializeGoal(Quest quest, QuestGoal goal)
    {
        if (goal == null) { return; } // a handed-back quest with no active goal has none to set up

        // Each prop is activated. A prop with an ObjectState is also marked enabled and saved, so
        // it stays active after a reload.
        if (goal.props != null)
        {
            foreach (Transform prop in goal.props)
            {
                if (prop.GetComponent<ObjectState>())
                {
                    ObjectState objectState = prop.GetComponent<ObjectState>();
                    objectState.isEnabled = true;
                    objectState.SendStateToList();

                }
                prop.gameObject.SetActive(true);

            }
        }

        if (goal.objective != null)
        {
            GameObject parentObjective = goal.objective.gameObject;

            // Both objective types add a QuestFlag set up the same way, carrying this log's UID as
            // quester along with the quest and goal.
            switch (goal.objectiveType)
            {
                case QuestGoal.ObjectiveTypes.InteractWith:
                    QuestFlag flag = parentObjective.AddComponent<QuestFlag>();
                    flag.quester = identity.UID;
                    flag.quest = quest;
                    flag.questGoal = goal;
                    break;
                case QuestGoal.ObjectiveTypes.UpdateCharAppearance:
                    QuestFlag agent = parentObjective.AddComponent<QuestFlag>();
                    agent.quester = identity.UID;
                    agent.quest = quest;
                    agent.questGoal = goal;
                    break;
            }
        }
        // Status is set last, after the props and flag are in place.
        goal.goalStatus = QuestGoal.GoalStatuses.Active;
    }
    /// <summary>
    /// Scans primary goals in order and stops at the first Active one. It returns that goal, or,
    /// with determineLastCompleted, the goal just before it. If no goal is Active, or the Active
    /// one is first when asking for the previous, a new empty QuestGoal is returned instead of
    /// null. Example: statuses Complete, Complete, Active give index 2, and index 1 as last
    /// completed.
    /// </summary>
    public QuestGoal DetermineActiveGoal(Quest quest, bool determineLastCompleted)
    {
        int i = 0;

        QuestGoal goal = new QuestGoal();
        QuestGoal lastGoal = new QuestGoal();

        foreach (QuestGoal g in quest.primaryGoals) 
        {
            if (g.goalStatus == QuestGoal.GoalStatuses.Active) 
            {
                goal = g;
                
                if(i == 0) {break;}

                lastGoal = quest.primaryGoals[i - 1];
                break;
            }

            i++;
        }
        
        if(determineLastCompleted) {return lastGoal;} //For script effects that reference the last completed goal
        
        return goal;
    }
    public void UpdateQuestGoal(Quest quest, QuestGoal questGoal, string goalStatus)
    {
        

        switch (goalStatus)
        {
            case "Inactive":
                questGoal.goalStatus = QuestGoal.GoalStatuses.Inactive;
                break;

            case "Active":
                questGoal.goalStatus = QuestGoal.GoalStatuses.Active;
     
                break;
            case "Failed":
                questGoal.goalStatus = QuestGoal.GoalStatuses.Failed;
     
                break;

            case "Complete":

                questGoal.goalStatus = QuestGoal.GoalStatuses.Complete;

                // Every goal still Inactive is initialized, not only the next one.
                foreach (QuestGoal g in quest.primaryGoals)
                {
                    if (g.goalStatus == QuestGoal.GoalStatuses.Inactive)
                    {
                        InitializeGoal(quest, g);
                    }
                }

                // When the quest reports completion, it moves from inProgress to completed and is
                // added only once, even if this runs again.
                if (quest.CheckQuestCompletion())
                {
                    if(!completed.Contains(quest)) 
                    {
                         completed.Add(quest);
                    }
                   
                    inProgress.Remove(quest);
                }
                break;

            case "Discussed":
                
                questGoal.goalStatus = QuestGoal.GoalStatuses.Discussed;
                break;
        }

        // Any status string still files and saves the quest, including an unrecognised one that
        // changes nothing.
        questList.FileQuestData(quest);
        questList.SaveList();

    }
}
