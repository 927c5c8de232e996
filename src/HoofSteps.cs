/*
 * Spawns a snowStep copy under a hoof when an animation or other caller reports a step with a leg
 * index, but only while inSnow is set. Each of the four legs has its own 2D offset, which is added
 * to this object's world position, and the print gets identity rotation.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class HoofSteps : MonoBehaviour
{
    public Transform snowStep;
    public bool inSnow;
    public Vector2 backBottomOffset, frontBottomOffset, backTopOffset, frontTopOffset;

    public void StepCheck(int whichLeg)
    {
        if(inSnow == false)
        {
            return;
        }

        CreateStep(whichLeg);
    }

    private void CreateStep(int whichLeg)
    {
        // Leg index 0 is back bottom, 1 is front bottom, 2 is back top and 3 is front top. Any
        // other value spawns nothing.
        switch(whichLeg)
        {
            case 0:
                Instantiate(snowStep, new Vector3(transform.position.x + backBottomOffset.x, transform.position.y + backBottomOffset.y),
                    Quaternion.identity);
                break;
            case 1:
                Instantiate(snowStep, new Vector3(transform.position.x + frontBottomOffset.x, transform.position.y + frontBottomOffset.y),
                    Quaternion.identity);
                break;
            case 2:
                Instantiate(snowStep, new Vector3(transform.position.x + backTopOffset.x, transform.position.y + backTopOffset.y),
                    Quaternion.identity);
                break;
            case 3:
                Instantiate(snowStep, new Vector3(transform.position.x + frontTopOffset.x, transform.position.y + frontTopOffset.y),
                    Quaternion.identity);
                break;
            default:
                break;
        }
    }
}
