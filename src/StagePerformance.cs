using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks an actor through an ordered list of stage directions, taking control away from its
/// MoveController while positioning and handing it back when the list ends.
/// </summary>
public class StagePerformance : MonoBehaviour
{
    public List<StageDirection> stageDirections;
    StageDirection activeDirection;
    public Transform actor;
    MoveController moveController;
    Movement actorMovement;
    MoveController actorMoveController;
    ObjectGravity actorGravity;

    public bool runOnAwake;
    public float markRadius;
    public bool loopingDirections;

    bool positioningChar;
    float charDistance;
    float waited;
    Vector2 charMagnet; // Not the pickup for words

    /// <summary>
    /// Both move controller fields are read from the same component on the actor; nothing is cached
    /// when actor is unassigned.
    /// </summary>
    private void Awake()
    {
        if (actor != null)
        {
            moveController = actor.GetComponent<MoveController>();
            actorMovement = actor.GetComponent<Movement>();
            actorMoveController = actor.GetComponent<MoveController>();
            actorGravity = actor.GetComponentInChildren<ObjectGravity>();
        }
    }

    void Start()
    {
        if (runOnAwake && stageDirections.Count > 0)
            SetActiveDirection();
    }

    /// <summary>
    /// Always restarts at the first direction, so looping and every wander step begin from index 0.
    /// </summary>
    public void SetActiveDirection()
    {
        activeDirection = stageDirections[0];
        TogglePositioning(true);
    }

    void TogglePositioning(bool enable)
    {
        if (enable)
        {
            positioningChar = true;
            // Passing this object's name lets the actor's controller know which script disabled
            // it.
            actorMoveController.Toggle(false, name);
        }
        else
        {
            positioningChar = false;
            actorMoveController.Toggle(true, name);
            // Only the release path turns layer colliders back on.
            actorGravity.ToggleLayerColliders(true);
        }
    }

    /// <summary>
    /// IndexOf matches by reference, so the same StageDirection listed twice would always resolve
    /// to its first entry.
    /// </summary>
    void TargetNewMark()
    {
        if (stageDirections.IndexOf(activeDirection) < stageDirections.Count - 1)
        {
            int currentIndex = stageDirections.IndexOf(activeDirection) + 1;
            activeDirection = stageDirections[currentIndex];
        }
        else if (loopingDirections)
            SetActiveDirection();
        else
            TogglePositioning(false);
    }

    private void FixedUpdate()
    {
        // Each axis pulls toward the mark with a force equal to the full straight-line distance,
        // so speed drops as the actor closes in. Example: 3 units away at moveSpeed 2 gives a
        // 6-unit pull on each axis still outside markRadius.
        if (positioningChar)
        {
            /// Move char toward mark
            charDistance = Vector2.Distance(actor.position, activeDirection.targetMovePos.position);

            // There is an x magnet in the far left
            if (actor.position.x < activeDirection.targetMovePos.position.x - markRadius && actor.position.x < activeDirection.targetMovePos.position.x + markRadius)
                charMagnet.x = charDistance;
            // There is an x magnet in the far right
            else if (actor.position.x > activeDirection.targetMovePos.position.x - markRadius && actor.position.x > activeDirection.targetMovePos.position.x + markRadius)
                charMagnet.x = -charDistance;
            // There is no x magnet, we just want to stay still.
            else
                charMagnet.x = 0f;

            // There is a y magnet below
            if (actor.position.y < activeDirection.targetMovePos.position.y - markRadius && actor.position.y < activeDirection.targetMovePos.position.y + markRadius)
                charMagnet.y = charDistance;
            // There is a y magnet overhand
            else if (actor.position.y > activeDirection.targetMovePos.position.y - markRadius && actor.position.y > activeDirection.targetMovePos.position.y + markRadius)
                charMagnet.y = -charDistance;
            // There is no y magnet, we just want to stay still
            else
                charMagnet.y = 0f;

            // Written every physics step, so anything else setting actorMovement.movement while
            // positioning is overwritten.
            actorMovement.movement = new Vector2(charMagnet.x * activeDirection.moveSpeed, charMagnet.y * activeDirection.moveSpeed);

            /// Proceed to next position
            if (activeDirection.waitAtMark <= 0 && activeDirection.allowEarlyBreak && moveController.lastChangeInMovement != Vector2.zero && Vector2.Distance(actor.position, activeDirection.targetMovePos.position) < activeDirection.softRadius)
                TargetNewMark();

            // Both axes inside markRadius counts as arrived, and the wait is counted here, not on the
            // shared direction, so every lap waits again. An early break this step has moved on already.
            else if (charMagnet.x == 0 && charMagnet.y == 0)
            {
                if (waited < activeDirection.waitAtMark)
                    waited += Time.deltaTime;
                else
                {
                    waited = 0f;
                    TargetNewMark();
                }
            }
        }
    }
}
