/*
 * Drives a simple wander. On each physics step with Wander active, once the character is within
 * 0.1 of its last target, a random point near where wandering began is picked, an empty object is
 * placed there, and a StageDirection toward it is appended to the StagePerformance, which moves
 * the actor.
 */
using UnityEngine;

public class Behavior : MonoBehaviour
{
    public StagePerformance stagePerformance;

    public enum behaviors
    {
        None,
        Wander
    };

    public behaviors activeBehavior;

    Vector2 originalPos;
    Vector2 newPos;

    public float maxRange;
    public float speed;

    GameObject lastStageMark;

    private void FixedUpdate()
    {
        if(activeBehavior == behaviors.None)
            return;

        switch (activeBehavior)
        {
            case behaviors.Wander:
                if (newPos == Vector2.zero) // First stage direction of behavior
                {
                    // The anchor is taken only once, so every later point stays within maxRange of
                    // where wandering began instead of drifting.
                    originalPos = transform.position;
                    CreateNewStageDirection();
                }
                else if (Vector2.Distance(transform.position, newPos) < 0.1f)
                {
                    CreateNewStageDirection();
                }
                break;
        }
    }

    /// <summary>
    /// Each call leaves one more mark object in the scene and one more entry in stageDirections.
    /// </summary>
    void CreateNewStageDirection()
    {
        StageDirection newDirection = new StageDirection();
        newDirection.moveSpeed = speed;
        newDirection.softRadius = 0.05f;
        newDirection.waitAtMark = 1f;

        GameObject newMark = new GameObject();
        newMark.name = name + "'s Stage Mark";

        // The point falls in a square of side 2 × maxRange around the anchor: with anchor (2, 3)
        // and maxRange 1, x lies in 1..3 and y in 2..4.
        newPos = new Vector2(Random.Range(originalPos.x - maxRange, originalPos.x + maxRange), Random.Range(originalPos.y - maxRange, originalPos.y + maxRange));
        newMark.transform.position = newPos;

        newDirection.targetMovePos = newMark.transform;
        stagePerformance.stageDirections.Add(newDirection);
        // SetActiveDirection restarts at index 0, so only the first direction starts the performance;
        // later ones follow on from the mark reached.
        if (stagePerformance.stageDirections.Count == 1) stagePerformance.SetActiveDirection();

        lastStageMark = newMark;
    }
}
