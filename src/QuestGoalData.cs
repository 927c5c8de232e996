/*
 * Serializable form of one quest goal; props and the objective are stored as names plus sibling
 * indices for later lookup in the scene.
 */
using UnityEngine;

[System.Serializable]
public class QuestGoalData 
{
    public string goalName;
    public enum GoalStatuses
    {
        Inactive,
        Active,
        Failed,
        Complete,
        Discussed,
    }

    public GoalStatuses goalStatus;
    public bool important;
    /// <summary>
    /// Row j holds the prop's parent name in column 0 and its own name in column 1.
    /// </summary>
    public string[,] props;
    public int[] propIndex;
    public string parentObjectiveName;
    public string objectiveName;
    public int objectiveIndex;

    public enum ObjectiveTypes
    {
        InteractWith,
        UpdateCharAppearance,
    }

    public ObjectiveTypes objectiveType;
}
