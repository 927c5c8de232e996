/*
 * Awake adds, for each ModelChangeButton below this object, the first Image under that button's
 * parent to itemPortraits. Disabling this object clears the material on each collected image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemPortraitMaterialClear : MonoBehaviour
{
    public List<Image> itemPortraits; //populated in Awake below.

    void Awake()
    {
        foreach (ModelChangeButton modelChange in GetComponentsInChildren<ModelChangeButton>())
        {
            itemPortraits.Add(modelChange.transform.parent.GetComponentInChildren<Image>());
        }
    }

    void OnDisable()
    {
        foreach (Image image in itemPortraits)
        {
            image.material = null;
        }
    }
}
