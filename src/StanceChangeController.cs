/*
 * Turns the sit input into a StanceChange.ToggleSit call, only on the performed phase and only
 * while this component is active and enabled, so disabling it blocks sitting.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;

public class StanceChangeController : MonoBehaviour
{
    private StanceChange stanceChange;

    private void Awake()
    {
        stanceChange = GetComponent<StanceChange>();
    }

    public void InputToggleSit(InputAction.CallbackContext context) //Input for changing character's anim state
    {
        if(isActiveAndEnabled == false)
        {
            return;
        }
        if (context.performed)
        {
            stanceChange.ToggleSit();
        }
    }
}
