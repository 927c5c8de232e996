/*
 * Reads the interact input and, when no source has disabled interaction and a target trigger is
 * set, toggles engagement with that trigger. Engaging hands the trigger focus, hides its prompt,
 * blocks movement under this character's UID and switches input to the UI action map. Disengaging
 * reverses each of those steps and shows the trigger's icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;

public class InteractController : MonoBehaviour
{
    public MoveController moveController;
    private PlayerInput playerInput;
    public InteractTrigger targetTrigger;
    public List<string> disabled;
    public bool engaged;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
    }

    /// <summary>
    /// The disabled list works as a set of source names: each source is added once, and interaction
    /// stays blocked while any remain. Removing a source that is not listed does nothing.
    /// </summary>
    public void Toggle(bool enable, string source)
    {
        if (enable == true) //Re-enabling
        {
            disabled.Remove(source);
        }
        else //Disabling
        {
            if (disabled.Contains(source) == false)
            {
                disabled.Add(source);
            }
        }
    }

    public void Interact(InputAction.CallbackContext context)
    {
        if (context.performed && disabled.Count == 0) //Inputs get canceled when the script is disabled
        {
            // Interaction is refused while the trigger reports textEditSafety.
            if (targetTrigger != null && targetTrigger.textEditSafety == false)
            {
                ToggleEngagement();
            }
        }
    }

    public void ToggleEngagement() //More communicative for others to use than just passing "engaged"
    {
        if(engaged == false)
        {
            targetTrigger.EngageWith(true);
            targetTrigger.TogglePrompt(false);
            // The UID is the disable key, so disengaging must pass the same UID at the Toggle call
            // below. Movement resumes only once every other source has cleared as well.
            moveController.Toggle(false, GetComponent<Identity>().UID);

            
            playerInput.SwitchCurrentActionMap("UI");

            engaged = true;
        }
        else
        {
            targetTrigger.EngageWith(false);
            targetTrigger.ToggleIcon(true);
            moveController.Toggle(true, GetComponent<Identity>().UID);

            
            playerInput.SwitchCurrentActionMap("Player");

            engaged = false;
        }
    }
}
