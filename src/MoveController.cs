/*
 * Turns Input System callbacks into state on the sibling Movement. Move writes the stick vector,
 * Gallop, Walk and Crouch set or flip flags, and Jump either bucks or triggers a spook. Two
 * separate blocks stop motion: the disabled list of source names and a short movLocked lock set by
 * jumps. While either is active, incoming input is zeroed and autoBrake decays what is left. The
 * last raw input is kept so movement resumes when the blocks clear. Holding gallop without a
 * direction plays a Flourish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class MoveController : MonoBehaviour
{
    private Movement movScript;
    public Animator playerAnimator;
    public Rigidbody2D thisRB;
    private InputManager inputManager;
    public List<string> disabled; //Anything that can disable the player's movement abilities should be logged here.
    /// <summary>
    /// Timed lock set by jumps and released by DelayMovLockToggle, independent of the disabled
    /// list.
    /// </summary>
    private bool movLocked;
    [HideInInspector]
    public Vector2 lastChangeInMovement;
    /// <summary>
    /// 0 means gallop is not being held. Any positive value is both the "held" flag and the elapsed
    /// hold time counted in Update.
    /// </summary>
    private float gallopHoldTimer;
    public bool disableBucking;
    public Spook spookyScript;

    private void Awake()
    {
        movScript = GetComponent<Movement>();
        inputManager = GameObject.Find("Input Manager").GetComponent<InputManager>();

        // The disabled list can already hold entries from the inspector; input is recalled only
        // when it is empty.
        if(disabled.Count == 0)
        {
            RecallLastMovement();
        }
    }

    private void Update()
    {
        if(gallopHoldTimer > 0)
        {
            gallopHoldTimer += Time.deltaTime;

            // With buttonHoldTime at 0.5, for example, holding gallop for more than 0.5 s with the
            // stick released starts the Flourish.
            if(gallopHoldTimer > inputManager.buttonHoldTime && lastChangeInMovement == Vector2.zero)
            {
                playerAnimator.SetBool("Flourish", true);
            }
        }
    }

    public void Move(InputAction.CallbackContext context)
    {
        // The raw input is stored before the block check, so a direction held during a block takes
        // effect through RecallLastMovement once the block lifts.
        lastChangeInMovement = context.ReadValue<Vector2>();

        if (disabled.Count > 0 || movLocked == true)
        {
            movScript.movement = new Vector2(0, 0);
            return;
        }

        // Any non-zero stick input stops the hold count and cancels a Flourish until gallop is
        // pressed again.
        if (lastChangeInMovement != Vector2.zero)
        {
            gallopHoldTimer = 0;
            playerAnimator.SetBool("Flourish", false);
        }
        
        movScript.movement = lastChangeInMovement;
    }

    private void RecallLastMovement()
    {
        movScript.movement = lastChangeInMovement;
    }

    /// <summary>
    /// Only the first disable from a source turns on autoBrake, and only the last removal turns it
    /// off and restores input. Repeated disables from one source are ignored.
    /// </summary>
    public void Toggle(bool enable, string source)
    {
        if (enable) //Re-enabling
        {
            disabled.Remove(source);
            if (disabled.Count == 0)
            {
                movScript.autoBrake = false;
                RecallLastMovement();
            }
        }
        else //Disabling
        {
            if (disabled.Contains(source) == false)
            {
                disabled.Add(source);
                movScript.autoBrake = true;
            }
        }
    }

    private void ToggleMovLock(bool enable)
    {
        if(enable)
        {
            movLocked = true;
            movScript.autoBrake = true;
        }
        else
        {
            movLocked = false;
            movScript.autoBrake = false;
            if (disabled.Count == 0) RecallLastMovement(); // Something that disabled movement meanwhile keeps it off.

            // Ending a lock also ends crouching, both in Movement and in the Animator.
            movScript.isCrouching = false;
            playerAnimator.SetBool("Is Crouching", false);
        }
    }

    public void Gallop(InputAction.CallbackContext context)
    {
        if(context.performed)
        {
            // A tiny positive value starts the count in Update without adding noticeable time.
            gallopHoldTimer = 0.0001f;
            movScript.isSprinting = true;

            movScript.isCrouching = false;
            playerAnimator.SetBool("Is Crouching", false);
        }
        else
        {
            gallopHoldTimer = 0;
            playerAnimator.SetBool("Flourish", false);

            movScript.isSprinting = false;
        }

    }

    public void Walk(InputAction.CallbackContext context)
    {
        if(disabled.Count > 0)
        {
            return;
        }

        movScript.isWalking = !movScript.isWalking;
    }

    public void Crouch(InputAction.CallbackContext context)
    {
        if (disabled.Count > 0)
        {
            return;
        }

        if(context.performed == false)
        {
            return; //Discards the input if it isn't a "press" (e.g. canceling or holding)
        }

        movScript.isCrouching = !movScript.isCrouching;

        if (movScript.isCrouching)
        {

            playerAnimator.SetBool("Is Crouching", true);
        }
        else
        {
            playerAnimator.SetBool("Is Crouching", false);
        }
    }

    public void Jump(InputAction.CallbackContext context)
    {
        if (disabled.Count > 0)
        {
            return;
        }

        if (context.performed == false)
        {
            return; //Discards the input if it isn't a "press" (e.g. canceling or holding)
        }

        // Bucking from a crouch locks movement, fires the Jump trigger and unlocks about 0.65 s
        // later, one frame after the reset of the trigger.
        if (movScript.isCrouching && disableBucking == false)
        {
            ToggleMovLock(true);
            StartCoroutine(DelayMovLockToggle(false, 0.65f));
            playerAnimator.SetTrigger("Jump");
        }

        // When sprinting here, both coroutines start at once. Speed is tripled at once, the lock
        // starts about 0.1 s later and resets speedBoost to 1, and the unlock comes about 0.65 s
        // after the press. When not sprinting, the character is locked at once for 0.65 s.
        if (disableBucking)
        {
            spookyScript.SpookTime();

            if (movScript.isSprinting || movScript.halloweenPermaSprint)
            {
                movScript.isCrouching = false;
                playerAnimator.SetBool("Is Crouching", false);
                movScript.speedBoost = 3f;
                StartCoroutine(DelayMovLockToggle(true, 0.1f));
                StartCoroutine(DelayMovLockToggle(false, 0.65f));
            }
            else
            {
                ToggleMovLock(true);
                StartCoroutine(DelayMovLockToggle(false, 0.65f));
            }
        }
        
    }

    IEnumerator DelayMovLockToggle(bool enable, float delay)
    {
        yield return new WaitForEndOfFrame(); //Waiting a frame lets the "Jump" trigger be reset cleanly.
        playerAnimator.ResetTrigger("Jump");

        yield return new WaitForSeconds(delay);

        // Crouching is cleared after every delay, whether the coroutine locks or unlocks.
        movScript.isCrouching = false;
        playerAnimator.SetBool("Is Crouching", false);
        ToggleMovLock(enable);

        if(disableBucking && enable)
        {
            movScript.speedBoost = 1f;
        }
        
    }
}
