/*
 * Sets the animator's movement speed from the distance moved each physics step and fires a roar
 * whenever the object stood still.
 */
using UnityEngine;

public class ManticoreBullshit : MonoBehaviour
{
    public Animator thisAnimator;
    Vector2 lastPos;
    public float animSpeedMultiplier;

    void FixedUpdate()
    {
        if(lastPos != (Vector2)transform.position)
        {
            thisAnimator.SetFloat("Movement Speed", Vector2.Distance( transform.position, lastPos) * animSpeedMultiplier );
        }
        else
        {
            thisAnimator.SetFloat("Movement Speed", 0);
            thisAnimator.SetTrigger("Roar");
        }

        // lastPos starts at the origin, so the first step measures distance from it.
        lastPos = transform.position;
    }
}
