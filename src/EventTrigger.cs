/*
 * Applies one scene change, chosen by eventName, when SetTrigger is called. Entering or leaving
 * the station switches the roof animation, camera darkness, two audio transitions and foliage
 * masking together. The dressing room events only drive the curtain animator. An unknown name logs
 * a warning and changes nothing.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    CamDarkness camDarkScript;
    public Animator roofAnimator;
    public Animator curtainAnimator;
    public AudioTransition[] audioTrans;

    public string eventName;

    private void Awake()
    {
        // Looked up once by hierarchy path. If nothing exists at that path, Find returns null and
        // the GetComponent call throws here in Awake.
        camDarkScript = GameObject.Find("Camera Crane/Darkness").GetComponent<CamDarkness>();
    }

    public void SetTrigger()
    {
        switch (eventName)
        {
            case "Inside Station":
                roofAnimator.SetBool("Player Inside", true);

                camDarkScript.ToggleDarkness(true);

                // audioTrans needs at least two entries. Entry 0 goes Distant and entry 1 goes
                // Default on entering, and the outside case swaps them back.
                audioTrans[0].SimpleTransition("Distant");
                audioTrans[1].SimpleTransition("Default");

                if (GameObject.FindGameObjectsWithTag("Foliage") != null)
                {
                    GameObject[] foliageObjects = GameObject.FindGameObjectsWithTag("Foliage");

                    for (int i = 0; i < foliageObjects.Length; i++)
                    {
                        // Every object tagged Foliage must carry a TreeMask, or this call throws
                        // partway through the loop.
                        foliageObjects[i].GetComponent<TreeMask>().MaskFoliage(true);
                    }
                }

                break;
            case "Outside Station":
                roofAnimator.SetBool("Player Inside", false);

                camDarkScript.ToggleDarkness(false);
                
                audioTrans[0].SimpleTransition("Default");
                audioTrans[1].SimpleTransition("Distant");

                if (GameObject.FindGameObjectsWithTag("Foliage") != null)
                {
                    GameObject[] foliageObjects = GameObject.FindGameObjectsWithTag("Foliage");

                    for (int i = 0; i < foliageObjects.Length; i++)
                    {
                        foliageObjects[i].GetComponent<TreeMask>().MaskFoliage(false);
                    }
                }

                break;

            case "Inside Dressing Room":
                curtainAnimator.SetBool("Player Pass Up", true);

                break;
            case "Outside Dressing Room":
                curtainAnimator.SetBool("Player Pass Up", false);

                break;
            default:
                Debug.LogWarning("Trigger Event named '" + eventName + "' not recognized.");
                break;
        }
    }
}
