using UnityEngine;

[System.Serializable]
public class QuestGoal
{
    public string goalName;
    public GoalStatuses goalStatus;

    public bool important;

    [Tooltip("All of these attached objects will be enabled when the quest goal begins.")]
    public Transform[] props; //To include if the goal is to move objects somewhere. These will be instantiated at the goal starting
    public Transform objective;
    public ObjectiveTypes objectiveType;

    /// <summary>
    /// Quest.CheckQuestCompletion treats both Complete and Discussed as finished.
    /// </summary>
    public enum GoalStatuses
    {
        Inactive,
        Active,
        Failed,
        Complete,
        Discussed
    };

    /// <summary>
    /// QuestFlag handles both types the same way.
    /// </summary>
    public enum ObjectiveTypes
    {
        InteractWith,
        UpdateCharAppearance
    };
}
