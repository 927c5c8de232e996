/*
 * Moves a 2D character with physics forces each FixedUpdate from the movement vector, which
 * MoveController writes or which is copied from a followTarget. The sprint, walk and crouch flags
 * choose the force scale. When the horizontal direction changes, the animator and colliders turn
 * 180° around Y, and a pulled object is dragged along at a fixed offset while sprinting. A
 * coroutine started in Start points the EyeTrack toward the move direction with priority every
 * 0.25 s. When autoBrake is set, each step halves movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class Movement : MonoBehaviour
{
    [HideInInspector]
    public Movement followTarget;

    [HideInInspector]
    public Transform pullObject;
    /// <summary>
    /// Vector2.zero means "not captured yet". PullNewObject resets it, so the next sprinting step
    /// records the current offset.
    /// </summary>
    private Vector2 pullObjectOffset;

    public Animator playerAnimator;
    private Transform animatorContainer;
    public Transform colliders;
    public EyeTrack eyeTrack;
    private Rigidbody2D thisRB;
    public float speed;
    private float magnitude;

    public bool resetEyesAutomatically;
    public bool autoBrake;

    [HideInInspector]
    public Vector2 movement;
    [HideInInspector]
    public bool isFacingRight, isWalking, isSprinting, isCrouching;
    public float speedBoost = 1f;
    public bool halloweenPermaSprint;

    private void Awake()
    {
        thisRB = GetComponent<Rigidbody2D>();
        animatorContainer = playerAnimator.transform;
    }

    private void Start()
    {
        CheckOrientation();

        StartCoroutine(LeadEyes());
    }

    private void FixedUpdate()
    {
        //Checks if this object is following (AI following player)
        if(followTarget != null)
        {
            // A follower overwrites its own input with the leader's vector on every step.
            movement = followTarget.movement;
        }

        //Calculate magnitude and normalize movement direction (so speed isn't directly affected by movement)
        #region Speed augments
        magnitude = movement.magnitude;
        // The magnitude is clamped to 1 and then applied to the unit direction. (3,4) gives
        // magnitude 5, clamped to 1, direction (0.6,0.8), so the force is (0.6,0.8)×speed. An
        // analog input of (0.3,0) gives 0.3×speed. A zero vector stays zero.
        magnitude = Mathf.Clamp01(magnitude);
        Vector2 normalized = movement;
        normalized.Normalize();
        #endregion

        //Applies motion & direction to movement scripts.
        playerAnimator.SetFloat("Move Speed", thisRB.velocity.magnitude / 5f); //Achieves "switch" behaviour where analog can be scaled to character speed motion

        // An x of 0 keeps the current facing. isFacingRight matches a 180° Y rotation.
        if(movement.x > 0 && isFacingRight == false)
        {
            animatorContainer.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            colliders.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            isFacingRight = true;
        }
        else if(movement.x < 0 && isFacingRight == true)
        {
            animatorContainer.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            colliders.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            isFacingRight = false;
        }
        
        // Crouching overrides sprinting. With speed 10, sprinting pushes with 20 (60 while
        // speedBoost is 3), walking or crouching with 5, and plain movement with 10.
        if((isSprinting && !isCrouching) || (halloweenPermaSprint && !isCrouching))
        {
            thisRB.AddForce(normalized * magnitude * (speed * 2 * speedBoost));

            //If has pull item, keep position in relation
            if(pullObject != null)
            { //"Pull item" can only apply when character has item.
                // The pulled object is repositioned only in the sprint branch.
                if(pullObjectOffset == Vector2.zero)
                {
                    pullObjectOffset = (Vector2)pullObject.position - (Vector2)transform.position;
                }

                pullObject.position = (Vector2)transform.position + pullObjectOffset;
            }
        }
        else if(isWalking || isCrouching)
        {
            thisRB.AddForce(normalized * magnitude * (speed / 2));
        }
        else
        {
            thisRB.AddForce(normalized * magnitude * speed);
        }

        if(autoBrake)
        {
            // Halving each step decays 1 to 0.5 to 0.25, approaching zero over a few steps.
            movement -= (movement / 2);
        }
    }

    IEnumerator LeadEyes()
    {
        while (true)
        {
            // The recentring call is not a priority call, so it waits out any eye lockout left
            // from movement.
            if(resetEyesAutomatically && movement.x == 0 && movement.y == 0 && eyeTrack.trackedObject == null)
            {
                eyeTrack.SetNewEyePos(6);
            }

            // A dead zone of 0.1 applies. Codes are relative to facing, so moving left or right
            // both look forward: diagonal up gives 9 and diagonal down gives 3.
            if (movement.x > 0.1f || movement.x < -0.1f)
            {
                if (movement.y > 0.1f)
                {
                    eyeTrack.SetNewEyePos(9, true);
                }
                else if (movement.y < -0.1f)
                {
                    eyeTrack.SetNewEyePos(3, true);
                }
                else
                {
                    eyeTrack.SetNewEyePos(6, true);
                }
            }
            else if (movement.y > 0.1f)
            {
                eyeTrack.SetNewEyePos(8, true);
            }
            else if (movement.y < -0.1f)
            {
                eyeTrack.SetNewEyePos(2, true);
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    private void CheckOrientation()
    {
        // Makes the flags match a character placed in the scene already turned 180°. Any other
        // rotation keeps isFacingRight false.
        if(animatorContainer.rotation.eulerAngles.y == 180)
        {
            colliders.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            isFacingRight = true;
        }
    }

    public void FaceTarget(Transform target)
    {
        ActivityHandler act = GetComponent<ActivityHandler>();
        // Facing is left alone while any activity is running.
        if (act.activities.Count > 0)
        {
            return;
        }

        if (target.position.x > transform.position.x && isFacingRight == false)
        {
            animatorContainer.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            colliders.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            isFacingRight = true;
        }
        else if (target.position.x < transform.position.x && isFacingRight == true)
        {
            animatorContainer.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            colliders.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            isFacingRight = false;
        }
    }

    public void PullNewObject(AnyEventTrigger AET)
    {
        pullObject = AET.colliderObject;
        pullObjectOffset = Vector2.zero;
    }
}
