/*
 * Holds the realm's saved quest records and rebuilds live quests from them. FileQuestData upserts
 * a record keyed by giver and quest name, turning scene references into names and sibling indices.
 * SaveList and LoadList move the whole list through SaveSystem. HandOutQuests runs per character's
 * QuestLog: it unpacks each record naming that character's UID as giver or quester and places it
 * in the log by status. For NPCs it also decides whether their invisible behaviour may run.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestList : MonoBehaviour
{
    public CharacterList characterList;
    /// <summary>
    /// A quest is identified by giver plus name, so two givers can offer quests of the same name
    /// without clashing. A match is rewritten in place; otherwise a new record is appended.
    /// </summary>
    public void FileQuestData(Quest quest)
    {
        QuestData questToBeUpdated = questList.Find(x => x.questGiver == quest.questGiver && x.questName == quest.questName);

        if (questToBeUpdated == null)
        {
            QuestData newQuestData = new QuestData();
            questList.Add(FormatQuestData(newQuestData, quest));
        }
        else
        {
            FormatQuestData(questToBeUpdated, quest);
        }   
    }
    /// <summary>
    /// Rebuilds the goal lists from scratch on each call. Enum fields are cast by numeric value, so
    /// the enums in Quest and QuestData must keep the same member order.
    /// </summary>
    QuestData FormatQuestData(QuestData questData, Quest quest)
    {
        questData.questGiver = quest.questGiver;
        questData.questName = quest.questName;
        questData.questerName = quest.quester;
        questData.playerQuester = quest.playerQuester;
        questData.behaviourBlock = (QuestData.behaviourBlockers)quest.behaviourBlock;
        questData.questStatus = (QuestData.questStatuses)quest.questStatus;

        questData.primaryGoals = new List<QuestGoalData>(quest.primaryGoals.Count);
        questData.optionalGoals = new List<QuestGoalData>(quest.optionalGoals.Count);

        for (int i = 0; i < quest.primaryGoals.Count; i++)
        {
            QuestGoalData newGoalData = new QuestGoalData();
            newGoalData.goalName = quest.primaryGoals[i].goalName;
            newGoalData.goalStatus = (QuestGoalData.GoalStatuses)quest.primaryGoals[i].goalStatus;
            newGoalData.important = quest.primaryGoals[i].important;
            newGoalData.objectiveType = (QuestGoalData.ObjectiveTypes)quest.primaryGoals[i].objectiveType;
            // The props table has one row per prop. The source is a one-dimensional array, so
            // GetLength(0) equals Length, which the loop below relies on.
            newGoalData.props = new string[quest.primaryGoals[i].props.GetLength(0), 2];
            newGoalData.propIndex = new int[quest.primaryGoals[i].props.Length];

            // Inserting at i into a list that already holds i goals is the same as appending, so
            // record indices stay aligned with the quest's goals.
            questData.primaryGoals.Insert(i, newGoalData);
            for (int j = 0; j < quest.primaryGoals[i].props.Length; j++)
            {
                questData.primaryGoals[i].props[j, 0] = quest.primaryGoals[i].props[j].parent.name;
                questData.primaryGoals[i].props[j, 1] = quest.primaryGoals[i].props[j].name;
                // The sibling index lets UnpackQuestData fall back to parent.GetChild when the
                // prop itself cannot be found by name.
                questData.primaryGoals[i].propIndex[j] = quest.primaryGoals[i].props[j].transform.GetSiblingIndex();
            }
            // A goal with no objective leaves the objective fields of its record unset.
            if (quest.primaryGoals[i].objective != null)
            {
                questData.primaryGoals[i].objectiveName = quest.primaryGoals[i].objective.name;
                questData.primaryGoals[i].parentObjectiveName = quest.primaryGoals[i].objective.parent.name;
                questData.primaryGoals[i].objectiveIndex = quest.primaryGoals[i].objective.transform.GetSiblingIndex();
            }
        }       
        return questData;
    }
    /// <summary>
    /// The saved object wraps questList itself rather than a copy.
    /// </summary>
    public void SaveList()
    {
        QuestListData qldata = new QuestListData();
        qldata.realmName = Realm.instance.realmName;
        qldata.questList = questList;

        SaveSystem.SaveQuestList(qldata);
    }   
    /// <summary>
    /// Returns quietly when SaveSystem has nothing; otherwise saved records are appended to
    /// whatever questList already holds.
    /// </summary>
    public void LoadList()
    {
        QuestListData qldata = SaveSystem.LoadQuestList();

        if (qldata != null)
        {
            for (int i = 0; i < qldata.questList.Count; i++)
            {
               questList.Add(qldata.questList[i]);
            }
        }
    } 
    public List<QuestData> questList = new List<QuestData>();
    /// <summary>
    /// Rebuilds one character's log from saved quests. Players and NPCs alike are matched by UID,
    /// the form givers and questers are filed in.
    /// </summary>
    public void HandOutQuests(QuestLog log)
    {
        // With no records there is nothing to hand out, and an NPC's invisible behaviour is not
        // run from here either.
        if (questList.Count == 0) { return; }

        bool player = false;

        Identity logID = log.gameObject.GetComponent<Identity>();

        // Any status other than NPC takes the player branch.
        if (logID.playerStatus != Identity.PlayerStatuses.NPC)
        {
            player = true;
        }

        if (player)
        {


            foreach (QuestData qD in questList)
            {

                if (logID.UID == qD.questerName || logID.UID == qD.questGiver)
                {
                    // Ready-to-give records are skipped for players; only in-progress and finished
                    // quests are rebuilt.
                    if (qD.questStatus == QuestData.questStatuses.inProgress)
                    {
                        Quest loadedQuest = UnpackQuestData(qD);

                        QuestGoal goal;
                        // The first Active goal is set up again; if no goal is active, goal is
                        // null and nothing is set up.
                        goal = loadedQuest.primaryGoals.Find(x => x.goalStatus == QuestGoal.GoalStatuses.Active);

                        // The quest is added before its goal is set up. InitializeGoal on this log
                        // records this character's UID as quester on any QuestFlag it adds.
                        log.inProgress.Add(loadedQuest);
                        log.InitializeGoal(loadedQuest, goal);
                    }

                    else if (qD.questStatus == QuestData.questStatuses.completed || qD.questStatus == QuestData.questStatuses.discussed)
                    {
                        // Discussed quests also go to the completed list, since the log has no
                        // separate list for them.
                        log.completed.Add(UnpackQuestData(qD));
                    }
                }
            }
        }
        else
        {
            // Once any quest is found blocking, blockersFound stays true, because
            // CheckForBehaviourBlock returns true at once when the pre-check is true.
            bool blockersFound;
            blockersFound = false;

            foreach (QuestData qD in questList)
            {
                if (logID.UID == qD.questerName || logID.UID == qD.questGiver)
                {
                    QuestGoal goal;
                    Quest loadedQuest = UnpackQuestData(qD);
                    Quest matchedQuest;

                    goal = loadedQuest.primaryGoals.Find(x => x.goalStatus == QuestGoal.GoalStatuses.Active);
                    // The NPC's own ready-to-give quest of the same name, as set up in the scene,
                    // serves as the model for the loaded copy.
                    matchedQuest = log.readyToGive.Find(x => x.questName == loadedQuest.questName);

                 
                    if (matchedQuest != null) 
                    { 
                       // The behaviour blocker from the scene's quest replaces the saved one, so
                       // the scene's setting wins over what was saved.
                       loadedQuest = FixQuestDiscrepancies(matchedQuest, loadedQuest);

                        string matchedCondition;
                        matchedCondition = "";

                        // Looks for a quest of that name already placed in this log, checking
                        // in-progress first and then completed; matchedCondition stays empty when
                        // neither list holds it.
                        Quest matchedQuestState = log.inProgress.Find(x => x.questName == matchedQuest.questName);

                        if(matchedQuestState == null) 
                        {
                            matchedQuestState = log.completed.Find(x => x.questName == matchedQuest.questName);

                            if(matchedQuestState != null) 
                            {
                                matchedCondition = "Completed";
                            }
                        }
                        else {matchedCondition = "In Progress";}
                        
                        if(matchedQuestState != null) 
                        {
                            // An empty condition never reaches the check, because
                            // matchedQuestState is null in that case.
                            blockersFound = CheckForBehaviourBlock(matchedQuestState, matchedCondition, blockersFound);
                        }
                    }

                    // Ready-to-give records are rebuilt but placed in no list and never checked
                    // for blocking.
                    if (qD.questStatus == QuestData.questStatuses.inProgress)
                    {
                        log.inProgress.Add(loadedQuest);
                        // goal is null when no primary goal is Active, and InitializeGoal then
                        // returns at once.
                        log.InitializeGoal(loadedQuest, goal);

                        blockersFound = CheckForBehaviourBlock(loadedQuest, "In Progress", blockersFound);

                    }

                    else if (qD.questStatus == QuestData.questStatuses.completed || qD.questStatus == QuestData.questStatuses.discussed)
                    {
                        log.completed.Add(loadedQuest);

                        blockersFound = CheckForBehaviourBlock(loadedQuest, "Completed", blockersFound);

                    }
                    
                }
            }

            // The invisible behaviour runs only when none of the character's quests blocks it.
            if(!blockersFound) 
            {
                log.GetComponent<InvisibleBehaviour>().RunInvisibleBehaviour();
            }
        }
    }
    /// <summary>
    /// Maps a blocker setting and a status string to whether the invisible behaviour is blocked.
    /// doNotBlockInvisibleBehaviour never blocks. blockIfIncomplete blocks for "Ready to Give" and
    /// "In Progress". blockIfInProgress blocks only for "In Progress". "Completed" and unknown
    /// strings never block; for example, a blockIfInProgress quest checked as "Completed" returns
    /// false. The strings must match exactly, including case and spacing.
    /// </summary>
    bool CheckForBehaviourBlock(Quest quest, string questStatus, bool blockPreCheck) 
    {   
        if(blockPreCheck) {return true;}

        if(quest.behaviourBlock == Quest.behaviourBlockers.doNotBlockInvisibleBehaviour) {return false;}

        switch(questStatus) 
        {
            case "Ready to Give":
                if(quest.behaviourBlock == Quest.behaviourBlockers.blockIfIncomplete) 
                {
                    return true;
                }
               break;
            case "In Progress":
                if((quest.behaviourBlock == Quest.behaviourBlockers.blockIfInProgress) || (quest.behaviourBlock == Quest.behaviourBlockers.blockIfIncomplete))
                {
                    return true;
                }
               break;
            case "Completed":
            return false;
            default:
            return false;
                
        }
        return false;
    }
    
    /// <summary>
    /// Only the behaviour blocker is taken from the model. Every other field keeps its saved value,
    /// and the returned quest is the same object passed in.
    /// </summary>
    Quest FixQuestDiscrepancies(Quest modelQuest, Quest returnQuest) 
    {
        returnQuest.behaviourBlock = modelQuest.behaviourBlock;
        return returnQuest;
    }
    /// <summary>
    /// Turns a record back into a live Quest by resolving names to scene Transforms.
    /// GameObject.Find only finds active objects, so each lookup first tries the object's own name.
    /// It then tries the parent and takes the child at the saved sibling index, which can also
    /// reach an inactive child. If neither is found, a message is logged and the reference stays
    /// null.
    /// </summary>
    Quest UnpackQuestData(QuestData quest)
    {
        Quest newQuest = new Quest();

        newQuest.questGiver = quest.questGiver;
        newQuest.questName = quest.questName;
        newQuest.quester = quest.questerName;

        newQuest.playerQuester = quest.playerQuester;

        newQuest.behaviourBlock = (Quest.behaviourBlockers)quest.behaviourBlock;
        newQuest.questStatus = (Quest.questStatuses)quest.questStatus;

        newQuest.primaryGoals = new List<QuestGoal>(quest.primaryGoals.Count);
        newQuest.optionalGoals = new List<QuestGoal>(quest.optionalGoals.Count);

        for (int i = 0; i < quest.primaryGoals.Count; i++)
        {
            QuestGoal newGoal = new QuestGoal();
            newGoal.goalName = quest.primaryGoals[i].goalName;
            newGoal.goalStatus = (QuestGoal.GoalStatuses)quest.primaryGoals[i].goalStatus;
            newGoal.important = quest.primaryGoals[i].important;
            newGoal.objectiveType = (QuestGoal.ObjectiveTypes)quest.primaryGoals[i].objectiveType;
            // One slot per saved prop row; a slot stays null if its prop cannot be resolved below.
            newGoal.props = new Transform[quest.primaryGoals[i].props.GetLength(0)];

            newQuest.primaryGoals.Insert(i, newGoal);

            // An empty objective name means there is no objective to resolve.
            if (quest.primaryGoals[i].objectiveName != "") 
            {
                if (GameObject.Find(quest.primaryGoals[i].objectiveName))
                {
                    newQuest.primaryGoals[i].objective = GameObject.Find(quest.primaryGoals[i].objectiveName).transform;
                }
                else if (GameObject.Find(quest.primaryGoals[i].parentObjectiveName))
                {
                    Transform parentObjective = GameObject.Find(quest.primaryGoals[i].parentObjectiveName).transform;
                    // GetChild uses the index saved at filing time, so if the parent's children
                    // have been reordered since then, this yields a different object.
                    newQuest.primaryGoals[i].objective = parentObjective.GetChild(quest.primaryGoals[i].objectiveIndex);
                }
                else
                {
                    Debug.Log("Could not find objective gameObject " + quest.primaryGoals[i].objectiveName + " in the scene.");
                }
            }

            if (quest.primaryGoals[i].props.Length > 0)
            {     
                for (int j = 0; j < quest.primaryGoals[i].props.GetLength(0); j++)
                {
                    // Column 1 holds the prop's own name and column 0 its parent's name, matching
                    // FormatQuestData.
                    if (GameObject.Find(quest.primaryGoals[i].props[j, 1]))
                    {
                        newQuest.primaryGoals[i].props[j] = GameObject.Find(quest.primaryGoals[i].props[j, 1]).transform;
                    }
                    else if (GameObject.Find(quest.primaryGoals[i].props[j, 0]))
                    {
                        Transform parentObject = GameObject.Find(quest.primaryGoals[i].props[j, 0]).transform;
                        newQuest.primaryGoals[i].props[j] = parentObject.GetChild(quest.primaryGoals[i].propIndex[j]);
                    }
                    else
                    {
                        Debug.Log("Could not find prop " + quest.primaryGoals[i].props[j, 1] + " in the scene.");
                    }
                }
            }
        }
        return newQuest;
    }
    
    /// <summary>
    /// Removes the realm's saved Quests data, then empties the in-memory list so it is not written
    /// back later.
    /// </summary>
    public void DeleteList()
    {
        SaveSystem.DeleteData(Realm.instance.realmName, "Quests");
        questList.Clear();
    }
}
