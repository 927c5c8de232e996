/*
 * Shortly after start, shows the splash screen and deactivates every active object beneath this
 * one that neverCollapse does not list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAutoCollapse : MonoBehaviour
{
    public List<Transform> neverCollapse = new List<Transform>();
    public Transform menuSplashScreen;
    public Image menuBacker;

    void Start()
    {
        Invoke("Collapse", 0.1f);
    }

    void Collapse()
    {
        menuSplashScreen.gameObject.SetActive(true);

        // The list includes this object's own Transform, and a deactivated parent's children are
        // skipped as no longer active.
        Transform[] children = GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.gameObject.activeInHierarchy && !neverCollapse.Contains(child)) 
            {
                child.gameObject.SetActive(false);
            }
        }
        
    }
}
