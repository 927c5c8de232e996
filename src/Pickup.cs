using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class Pickup : MonoBehaviour
{
    public Transform objectHold;
    public Animator ponAnimator;
    public ItemReference itemReference;
    private Transform targetObj;

    public void TryPickup()
    {
        // Searches a circle of radius 0.5 centred 0.4 below the character, and takes the first
        // tagged hit.
        List<Collider2D> availableItems = new List<Collider2D>(Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y - 0.4f), 0.5f));

        availableItems = availableItems.FindAll(x => x.gameObject.CompareTag("Grabbable Object"));

        if(availableItems.Count < 1)
        {
            return;
        }

        // The actual pickup happens later in PerformPickup, presumably through an animation event,
        // on the stored targetObj.
        ponAnimator.SetTrigger("Pickup");

        targetObj = availableItems[0].transform;
    }

    public void PerformPickup()
    {
        GrabbableObject gO;

        // With an empty hold this picks up the item. Otherwise it drops the held item.
        if(objectHold.childCount < 1) //Note: Carrying multiple items is just a visual effect. The game will not treat multiple items as multiple items.
        {
            gO = targetObj.GetComponent<GrabbableObject>();

            targetObj.parent = objectHold;
            targetObj.GetComponent<SpriteRenderer>().sortingOrder = 10;
            targetObj.localPosition = new Vector3(gO.holdPos.x, gO.holdPos.y);
            targetObj.localRotation = Quaternion.Euler(gO.holdRot);

            ItemActivity(gO, true);

            itemReference.GetNewRef();

        }
        else
        {
            targetObj = objectHold.GetChild(0); // the item found may be another one, lying on the ground
            gO = targetObj.GetComponent<GrabbableObject>();

            targetObj.parent = transform.parent;
            targetObj.GetComponent<SpriteRenderer>().sortingOrder = 0;
            // Put down where it was held, raised by 0.75.
            targetObj.position = new Vector2(targetObj.position.x, targetObj.position.y + 0.75f);
            targetObj.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            ItemActivity(gO, false);
            targetObj = null;
        }
    }

    /// <summary>
    /// Only the fishing rod starts or stops an activity. The other item types have no effect.
    /// </summary>
    private void ItemActivity(GrabbableObject theItem, bool enabling)
    {
        switch (theItem.itemType)
        {
            case GrabbableObject.itemTypes.Static:
                break;
            case GrabbableObject.itemTypes.FishingRod:
                Activity fishActivity = new Activity();
                fishActivity.activity = Activity.activities.fishing;
                GetComponent<ActivityHandler>().ToggleActivity(fishActivity, enabling);
                break;
            case GrabbableObject.itemTypes.Consumable:
                break;
            default:
                break;
        }
    }
}
