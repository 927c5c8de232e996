using UnityEngine;

public class ItemReference : MonoBehaviour
{
    public Transform itemRef;
    public Animator itemAnim;
    public GrabbableObject grabObject;

    public void GetNewRef()
    {
        if(transform.childCount < 1) return;
        // Index 0 is this transform itself, so [1] is the first child, and the childCount check
        // makes sure it exists, inactive or not.
        itemRef = transform.GetComponentsInChildren<Transform>(true)[1];

        // Fields stay null when a component is missing, and the position methods need grabObject.
        itemRef.TryGetComponent(out itemAnim);
        itemRef.TryGetComponent(out grabObject);
    }

    public void ItemAnimTrigger(string triggerName)
    {
        if(itemAnim == null) return;
        itemAnim.SetTrigger(triggerName);
    }

    public void ResetItemPos()
    {
        itemRef.localPosition = grabObject.holdPos;
        itemRef.localRotation = Quaternion.Euler(grabObject.holdRot);
    }

    public void ItemAltPos()
    {
        itemRef.localPosition = grabObject.altHoldPos;
        itemRef.localRotation = Quaternion.Euler(grabObject.altHoldRot);
    }
}
