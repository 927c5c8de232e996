/*
 * Trigger casts its float menu index down to an int, so 1.7 picks collection 1, and re-highlights
 * the in-use item on each panel in that collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefreshItemPortraits : MonoBehaviour
{
    //Assignment
    public List<TransformCollection> readScripts;
    
    public void Trigger(float menuIndex)
    {
        foreach (Transform panel in readScripts[(int) menuIndex].objects)
        {
            panel.GetComponent<ReadAppearance>().GetInUseItem();
        }
    }
}
