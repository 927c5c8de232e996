/*
 * Runs one interaction spot. When a character comes near, it shows a prompt and a button icon.
 * When the character engages, it pulls them toward the spot, can lock the camera and open an
 * interaction UI, aims their eyes, hands them to a customizer and fires runOnInteract. NPCs get
 * the movement and the events but no icon, camera or UI changes. AllowEngagement must set
 * character before EngageWith runs, because EngageWith reads that field. While textEditSafety is
 * on, icon and engagement calls are ignored and the listed input actions stay disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;

public class InteractTrigger : MonoBehaviour
{
    public GameObject interactUI;
    [Tooltip("Only attach this if you intend to allow this interaction to change a character's appearence.")]
    public CustomizeChar customizeChar;
    [Tooltip("Only attach if you want the character's eyes to lock onto something while they're egaged.")]
    public Transform eyeFocus;

    private Animator UIAnimator;

    public Transform interactPrompt;
    public FlexibleIconPrompt flexIcon;

    public List<InputActionReference> textEditBlocksThese; // For InteractUI's ModalInput window script

    private Animator promptAnimator;

    [HideInInspector]
    public Transform character;
    [HideInInspector]
    public Movement charMovement;
    private float charDistance;    
    private Vector2 charMagnet;

    private bool promptRevealed;
    private bool positioningChar; // Checks if they're moving to the spot
    public float positioningSpeed;
    public float lockRadius;

    public bool willLockCamera;
    
    private CamTracker camCrane;
    public Transform camPOI;

    [HideInInspector]
    public bool textEditSafety;

    public UnityEvent runOnInteract;
    public UnityEvent runOnDisengage;

    private void Awake()
    {
        // Needs an object named Camera Crane with a CamTracker; if Find returns null, this line
        // throws.
        camCrane = GameObject.Find("Camera Crane").GetComponent<CamTracker>();

        if (interactUI != null)
        {
            UIAnimator = interactUI.GetComponent<Animator>();
        }

        // interactPrompt is required, unlike interactUI, which may be left empty.
        promptAnimator = interactPrompt.GetComponent<Animator>();
    }

    public void TogglePrompt(bool enable)
    {
        if (enable)
        {
            // Reveal fires only once until the prompt is hidden, so repeated calls don't restart
            // the animation; Hide fires on every call.
            if (!promptRevealed)
            {
                promptAnimator.SetTrigger("Reveal");
                promptRevealed = true;
            }
        }
        else
        {
            promptAnimator.SetTrigger("Hide");
            promptRevealed = false;
            return;
        }
    }

    public void AllowEngagement(bool enable, Transform newCharacter)
    {
        // character is replaced even when disabling, so the most recent caller is the one
        // EngageWith acts on.
        character = newCharacter;
        Identity charIDScript = character.GetComponent<Identity>();

        // Send trigger info to the character interact script so it can track this interaction target, but only if the icon is going to be rendered
        InteractController charInteractScript = null;
        // Only non-NPC controllers are pointed at this trigger. For NPCs charInteractScript stays
        // null, which is why every later use sits behind the same status check.
        if (charIDScript.playerStatus != Identity.PlayerStatuses.NPC)
        {
            charInteractScript = character.GetComponent<InteractController>();
            charInteractScript.targetTrigger = this;
        }

        if (enable)
        {
            if (charIDScript.playerStatus != Identity.PlayerStatuses.NPC)
            {
                ToggleIcon(true);
            }
        }
        else
        {
            if (charIDScript.playerStatus != Identity.PlayerStatuses.NPC)
            {
                // Undoes the assignment made just above, so a disengaged player's controller ends
                // up with no target.
                charInteractScript.targetTrigger = null;
                ToggleIcon(false);
            }
        }
    }

    public void ToggleSafety(bool enable)
    {
        // Safety for times when the player is typing on the keyboard
        if (enable)
        {
            textEditSafety = true;

            // Disables each listed action so that typing doesn't also fire game controls. The off
            // branch enables every one of them again, whatever state it had before.
            foreach (InputActionReference actionRef in textEditBlocksThese)
            {
                actionRef.action.Disable();
            }
        }
        else
        {
            textEditSafety = false;

            foreach (InputActionReference actionRef in textEditBlocksThese)
            {
                actionRef.action.Enable();
            }
        }
    }

    public void ToggleIcon(bool enable)
    {
        if (textEditSafety == true)
        {
            return;
        }

        if (enable)
        {
            flexIcon.RefreshAppearance();
            promptAnimator.SetTrigger("Button Reveal");
        }
        else
        {
            promptAnimator.SetTrigger("Button Hide");
        }
    }

    public void EngageWith(bool enable)
    {
        if (textEditSafety == true)
        {
            return;
        }

        // Throws if AllowEngagement has not yet set character.
        Identity charIDScript = character.GetComponent<Identity>();
        charMovement = character.GetComponent<Movement>();

        if (enable)
        {
            // Turns on the pull toward this spot that FixedUpdate applies each physics step;
            // disengaging turns it off.
            positioningChar = true;

            QFlagManager.TriggerFlag(gameObject, character);

            if (charIDScript.playerStatus != Identity.PlayerStatuses.NPC)
            {
                if (willLockCamera)
                {
                    // The camera lock and UI apply only to non-NPCs and only when willLockCamera
                    // is set; interactUI may be left empty.
                    camCrane.pointOfInterest = camPOI;

                    if (interactUI != null)
                    {
                        ToggleUI(true);
                    }
                }
            }

            if (eyeFocus != null)
            {
                // When eyeFocus is set, the character needs an EyeTrack somewhere in its children.
                character.GetComponentInChildren<EyeTrack>().trackedObject = eyeFocus;
            }

            if (customizeChar != null)
            {
                // The customizer receives the character before AssignPonyReferences is called on
                // it.
                customizeChar.pony = character;
                customizeChar.AssignPonyReferences();
            }

            // Inspector events fire last, after all the built-in engagement steps.
            runOnInteract.Invoke();
        }
        else
        {
            positioningChar = false;

            if (charIDScript.playerStatus != Identity.PlayerStatuses.NPC)
            {
                if (willLockCamera)
                {
                    camCrane.pointOfInterest = null;

                    if (interactUI != null)
                    {
                        ToggleUI(false);
                    }
                }
            }

            if (eyeFocus != null)
            {
                character.GetComponentInChildren<EyeTrack>().trackedObject = null;
            }

            if (customizeChar != null)
            {
                customizeChar.DetachPonyReferences();
            }

            runOnDisengage.Invoke();
        }
    }

    public void ForceDisengage()
    {
        // Requires the current character to have an InteractController, and that includes NPCs.
        InteractController charInteractScript = character.GetComponent<InteractController>();
        charInteractScript.ToggleEngagement();
    }

    void ToggleUI(bool enable)
    {
        if (enable)
        {
            // The trigger starts the transition, and the Active bool keeps the state set after the
            // trigger is consumed.
            UIAnimator.SetTrigger("Enable");
            UIAnimator.SetBool("Active", true);
        }
        else
        {
            UIAnimator.SetTrigger("Disable");
            UIAnimator.SetBool("Active", false);
        }
    }

    private void FixedUpdate()
    {
        if (positioningChar)
        {
            // Both axes use this full 2D distance as the size of their push. Example: spot at
            // (0,0), lockRadius 0.5, character at (-3, 0.2). The distance is about 3.01; x is
            // below -0.5, so x gets +3.01; y lies within ±0.5, so y gets 0, and the movement is
            // (3.01, 0).
            charDistance = Vector2.Distance(character.position, transform.position);

            // If outside the lock radius, move towards the lock position
            if (character.position.x < transform.position.x - lockRadius && character.position.x < transform.position.x + lockRadius)
            {
                charMagnet.x = charDistance;
            }
            else if (character.position.x > transform.position.x - lockRadius && character.position.x > transform.position.x + lockRadius)
            {
                charMagnet.x = -charDistance;
            }
            else // Or if they're close enough, cease movement
            {
                charMagnet.x = 0;
            }

            if (character.position.y < transform.position.y - lockRadius && character.position.y < transform.position.y + lockRadius)
            {
                charMagnet.y = charDistance;
            }
            else if (character.position.y > transform.position.y - lockRadius && character.position.y > transform.position.y + lockRadius)
            {
                charMagnet.y = -charDistance;
            }
            else
            {
                charMagnet.y = 0;
            }

            // Written every physics step while positioning. Once the character is within
            // lockRadius on both axes, the value becomes (0, 0).
            charMovement.movement = new Vector2(charMagnet.x, charMagnet.y);
        }
    }
}
