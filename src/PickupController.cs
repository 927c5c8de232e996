/*
 * Forwards the pickup input to the sibling Pickup component, acting only on the performed phase,
 * so other callback phases are ignored.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;

public class PickupController : MonoBehaviour
{
    private Pickup pickup;

    private void Awake()
    {
        pickup = GetComponent<Pickup>();
    }

    public void TryPickup(InputAction.CallbackContext context) //Use CallbackContext for UnityEvents :DD
    {

        if (context.performed == false)
        {
            return;
        }

        pickup.TryPickup();
    }
}
