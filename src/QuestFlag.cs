using UnityEngine;

public class QuestFlag : MonoBehaviour
{
    public Quest quest;
    public QuestGoal questGoal;
    public string quester; //If the object this one is attached to was passed from a character, their character ID goes here, and the quest stuff releases

    /// <summary>
    /// Both objective types mark the goal "Complete". Destroy removes only this component, so the
    /// flag fires once and its GameObject stays.
    /// </summary>
    public void TriggerFlag(QuestLog charQuestLog)
    {
        switch(questGoal.objectiveType)
        {
            case QuestGoal.ObjectiveTypes.InteractWith:
                charQuestLog.UpdateQuestGoal(quest, questGoal, "Complete");
                break;
            case QuestGoal.ObjectiveTypes.UpdateCharAppearance:
                charQuestLog.UpdateQuestGoal(quest, questGoal, "Complete");
                break;
        }
        Destroy(this);
    }
}
