/*
 * Plays the animation for using whichever item is held, chosen by the item's type. Types without a
 * case do nothing.
 */
using UnityEngine;

public class UseHeldItem : MonoBehaviour

{

    public Animator playerAnimator;
    public Animator heldItemAnimator;
    public Transform itemContainer;

    public void PerformItemUse()

    {
        // With no child there is no grabbable item to read, so the method returns before the
        // lookup.
        if (itemContainer.childCount < 1) { return; }
        switch (itemContainer.GetComponentInChildren<GrabbableObject>().itemType)
        {
            default:
                return;
            case (GrabbableObject.itemTypes.Consumable):
                heldItemAnimator.SetTrigger("Consume");
                break;
            case (GrabbableObject.itemTypes.MarshmallowStick):
                playerAnimator.SetTrigger("Extend Stick");
                break;
            case (GrabbableObject.itemTypes.FishingRod):
                playerAnimator.SetTrigger("Cast Fishing Line");
                // The component list includes the held item's own Animator at index 0, so index 1
                // is the first Animator beneath it.
                heldItemAnimator.GetComponentsInChildren<Animator>()[1].SetTrigger("Cast Fishing Line");
                break;
        }
    }
}
