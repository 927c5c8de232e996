using UnityEngine;
using UnityEngine.Events;

public class BuckEvent : MonoBehaviour
{
    public UnityEvent onBuck;

    //IMPORTANT: Can't use the dots from the tile map, so have to do all items with Hitboxes on their own objects
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only a collider whose GameObject is named exactly "Buck Hitbox" fires onBuck.
        if(other.name != "Buck Hitbox")
        {
            return;
        }

        onBuck.Invoke();
    }
}
