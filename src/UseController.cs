/*
 * Passes the use input to the sibling UseHeldItem, calling PerformItemUse only on the performed
 * phase of the action.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;

public class UseController : MonoBehaviour
{
    private UseHeldItem useHeldItem;

    private void Awake()
    {
        useHeldItem = GetComponent<UseHeldItem>();
    }

    public void UseItem(InputAction.CallbackContext context)
    {
        if (context.performed == false)
        {
            return;
        }

        useHeldItem.PerformItemUse();
    }
}
