using UnityEngine;

public class GrabbableObject : MonoBehaviour
{
    /// <summary>
    /// Local offsets that ItemReference applies while the item is held. The alt pair is used when
    /// aiming, and rotations are in Euler degrees.
    /// </summary>
    public Vector2 holdPos;
    public Vector3 holdRot;

    public Vector2 altHoldPos; //Aiming
    public Vector3 altHoldRot;

    public itemTypes itemType; //Can be used to toggle certain abilities being possible with certain item types

    public enum itemTypes
    {
        Static,
        Consumable,
        FishingRod,
        MarshmallowStick
    };
}
