/*
 * Runs a random blink loop that fires the Animator's Blink trigger and can mirror each blink on a
 * second Blinking, whose own loop is then stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blinking : MonoBehaviour
{
    Animator thisAnimator;

    [Tooltip("Only use if you intend to share this character's blink cycle with another")]
    public Blinking referenceBlinkCopy;

    float desireToBlink;

    void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        StartCoroutine(BlinkCheck());
    }

    private void Start()
    {
        // Stops the copy's own loop, so it blinks only when this one does.
        if (referenceBlinkCopy != null)
            referenceBlinkCopy.StopAllCoroutines();
    }

    IEnumerator BlinkCheck() 
    {
        while (true)
        {
            // Random.value is uniform in 0..1, so the chance at each 0.4 s check equals
            // desireToBlink, which rises by 0.01 per check: after 10 checks, about 4 s, the chance
            // is 0.1.
            if (desireToBlink > Random.value)
            {
                PlayBlinkAnimation();
                if (referenceBlinkCopy != null)
                    referenceBlinkCopy.PlayBlinkAnimation();
            }

            desireToBlink += 0.01f;

            yield return new WaitForSeconds(0.4f);
        }
    }

    public void PlayBlinkAnimation()
    {
        thisAnimator.SetTrigger("Blink");
        desireToBlink = 0f;
    }
}
