/*
 * Serializable pair of lists: dropdown link labels and their menu panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DropdownItemList
{
    public List<string> menuLinks;
    public List<Transform> menuPanels;
}
