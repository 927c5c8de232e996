/*
 * Drops the object steadily every frame and, after enough DecayTick calls, plays its Decay
 * animation and destroys it.
 */
using UnityEngine;

public class FallingLeaf : MonoBehaviour
{
    public float fallSpeed;
    public int decayAfterXCycles;
    int currentCycle;

    void Update()
    {
        transform.Translate(new Vector2(0, -fallSpeed * Time.deltaTime));
    }

    void DecayTick() //Unity event function, cannot be static
    {
        // With decayAfterXCycles 2, the third call is the first to start decay.
        if(currentCycle >= decayAfterXCycles)
        {
            GetComponent<Animator>().SetBool("Decay", true);
            Destroy(this.gameObject, 1f);
        }
        currentCycle++;
    }
}
