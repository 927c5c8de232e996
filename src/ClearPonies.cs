/*
 * Makes every pony under this object give up at once by running the failure puff on each child
 * fear brain, as happens when a round ends.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;


public class ClearPonies : MonoBehaviour
{
    public void ClearAll()
    {
        List<HalloweenFearBrain> ponies = new List<HalloweenFearBrain>(GetComponentsInChildren<HalloweenFearBrain>());

        foreach (HalloweenFearBrain brain in ponies)
        {
            brain.FailurePuff();
        }
    }
}
