/*
 * Moves an iris sprite between eight preset local offsets, chosen with numeric codes laid out like
 * a keypad relative to the way the character faces. Priority requests start a one-second lockout
 * during which plain requests are ignored, and FixedUpdate counts that lockout down. While a
 * tracked object is set, FixedUpdate turns the direction to it into one of eight 45° sectors and
 * requests the matching code, swapping back and forward by facing. Every accepted request is
 * passed on to an optional reflection's EyeTrack.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class EyeTrack : MonoBehaviour
{
    public Transform trackedObject;
    public Transform heldObjectFocus;
    public Transform iris;

    [Tooltip("Share with a reflection's eyes to have it mimic this character's eye tracking")]
    public EyeTrack reflectionCopy;

    public Movement movement;
    public Vector2 forward, upForward, up, upBack, back, downBack, down, downForward;

    /// <summary>
    /// Seconds left during which non-priority calls to SetNewEyePos are ignored.
    /// </summary>
    private float priorityLockout = 0.0f;

    private bool eyesOnHeldObject;

    public void SetNewEyePos(int pos, bool priority = false)
    {
        //0 = blank, 1 = back down, 2 = down, 3 = forward down, 4 = back straight, 5 = center, 6 = forward straight,
        //7 = back up, 8 = up, 9 = forward up

        if(priority == true)
        {
            // Each priority call restarts the full second. Movement.LeadEyes sends priority calls
            // every 0.25 s while moving, so the lockout stays up for as long as the character
            // moves and for about a second after.
            priorityLockout = 1.0f;
        }

        if (priority == true || priorityLockout <= 0.0f) //Prevent external calls from interrupting important focus shifts.
        {
            // Codes 0 and 5 and any value outside 1–9 match no case, so the iris stays where it
            // was.
            switch (pos)
            {
                case 6:
                    iris.localPosition = forward;
                    break;
                case 3:
                    iris.localPosition = downForward;
                    break;
                case 2:
                    iris.localPosition = down;
                    break;
                case 1:
                    iris.localPosition = downBack;
                    break;
                case 4:
                    iris.localPosition = back;
                    break;
                case 7:
                    iris.localPosition = upBack;
                    break;
                case 8:
                    iris.localPosition = up;
                    break;
                case 9:
                    iris.localPosition = upForward;
                    break;
                default:
                    break;
            }

            if(reflectionCopy != null)
            {
                // The reflection gets the code without priority, so it follows only when its own
                // lockout has run out.
                reflectionCopy.SetNewEyePos(pos);
            }
        }
        
    }

    private void FixedUpdate()
    {
        if (priorityLockout > 0.0f)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the lockout drains in
            // real seconds.
            priorityLockout -= Time.deltaTime;
        }

        if (trackedObject != null)
        {
            eyesOnHeldObject = false;
            // Direction from the character's body, the Movement transform, to the tracked object.
            Vector3 targetDir = trackedObject.position - movement.transform.position;
            targetDir = trackedObject.InverseTransformDirection(targetDir);

            // The angle is 0 when the target is straight up and grows counterclockwise. For a
            // target above, (0,1), Atan2(-1,0) is -90, plus 90 gives 0, which is code 8. For a
            // target below, (0,-1), Atan2(1,0) is 90, plus 90 gives 180, which is code 2. A target
            // to the left gives 90.
            float angle = Mathf.Atan2(-targetDir.y, -targetDir.x) * Mathf.Rad2Deg + 90;
            // For any positive angle the ceiling is 1, so this subtracts 360 and the next line
            // adds it back. For example, 45 becomes -315 and then 45 again. Together the two lines
            // map the result into the range [0, 360).
            float adjustedAngle = angle - Mathf.CeilToInt(angle / 360) * 360;
            if (adjustedAngle < 0) { adjustedAngle += 360; } //Correct "adjustedAngle" for test values (which can be < 0)

            if(adjustedAngle < 22.5F || adjustedAngle > 337.5F)
            {
                SetNewEyePos(8);
            }
            else if(adjustedAngle < 67.5F && adjustedAngle > 22.5F)
            {
                // 22.5–67.5° is up-left. Facing right, that is up-back (7), and facing left it is
                // up-forward (9). The later sectors mirror in the same way.
                if(movement.isFacingRight == true)
                {
                    SetNewEyePos(7);
                }
                else 
                {
                    SetNewEyePos(9);
                }
            }
            else if (adjustedAngle < 112.5F && adjustedAngle > 67.5F)
            {
                if(movement.isFacingRight)
                {
                    SetNewEyePos(4);
                }
                else
                {
                    SetNewEyePos(6);
                }
            }
            else if (adjustedAngle < 157.5F && adjustedAngle > 112.5F)
            {
                if (movement.isFacingRight)
                {
                    SetNewEyePos(1);
                }
                else
                {
                    SetNewEyePos(3);
                }
            }
            else if (adjustedAngle < 202.5F && adjustedAngle > 157.5F)
            {
                SetNewEyePos(2);
            }
            else if (adjustedAngle < 247.5F && adjustedAngle > 202.5F)
            {
                if (movement.isFacingRight)
                {
                    SetNewEyePos(3);
                }
                else
                {
                    SetNewEyePos(1);
                }
            }
            else if (adjustedAngle < 292.5F && adjustedAngle > 247.5F)
            {
                if (movement.isFacingRight)
                {
                    SetNewEyePos(6);
                }
                else
                {
                    SetNewEyePos(4);
                }
            }
            else
            {
                if (movement.isFacingRight)
                {
                    SetNewEyePos(9);
                }
                else
                {
                    SetNewEyePos(7);
                }
            }
        }
        else if(eyesOnHeldObject == false)
        {
            eyesOnHeldObject = true;
        }


    }

    public void TrackNewObject(Transform newObject)
    {
        if (newObject == null)
        {
            // A null argument clears tracking only when the current target carries an Identity
            // component. A target that is not a character stays tracked.
            if (trackedObject != null && trackedObject.TryGetComponent(out Identity identityComp))
            {
                trackedObject = null;
            }

            return;
        }

        trackedObject = newObject;
    }
}
