/*
 * Toggle(false) activates objectsToEnable and deactivates objectsToDisable, and Toggle(true) does
 * the reverse; the second list runs last, so an object in both lists ends in the state it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleGameObjects : MonoBehaviour
{
    public List<Transform> objectsToEnable;
    public List<Transform> objectsToDisable;

    public void Toggle(bool reverse)
    {
        foreach (Transform enable in objectsToEnable)
        {
            if (!reverse)
                enable.gameObject.SetActive(true);
            else
                enable.gameObject.SetActive(false);
        }

        foreach (Transform disable in objectsToDisable)
        {
            if (!reverse)
                disable.gameObject.SetActive(false);
            else
                disable.gameObject.SetActive(true);
        }
    }
}
